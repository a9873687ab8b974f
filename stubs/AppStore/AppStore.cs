// Stand-in for the app store's billing service, which can't be had here: every purchase answers
// unpaid. Only a test's own call to SetPaidForTest makes it answer paid.
using System;

public static class AppStore
{
    static bool paid;

    public static void SetPaidForTest(bool value)
    {
        paid = value;
    }

    public static void Purchase(string productId, Action<bool> onResult)
    {
        onResult(paid);
    }
}
