/// <summary>
/// A command for the client, written as {"command": name, "parameters": {...}}.
/// </summary>
public class OFCommand
{
    string name;
    JSON parameters = new JSON();

    public OFCommand(string name)
    {
        this.name = name;
    }

    public void AddParameter(string key, object value)
    {
        parameters.fields[key] = value;
    }

    public JSON ToJSON()
    {
        var json = new JSON();
        json.fields.Add("command", name);
        json.fields.Add("parameters", parameters);
        return json;
    }
}
