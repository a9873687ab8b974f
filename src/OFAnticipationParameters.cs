using UnityEngine;

/// <summary>
/// Reel anticipation settings; the default constructor supplies fallbacks, while the JSON
/// constructor overwrites every field with whatever ToInt/ToArray/ToBoolean return for the matching
/// keys.
/// </summary>
public class OFAnticipationParameters {
	public int reelSpeed = 16;
	/// <summary>
	/// addTimeRotation and bounceDuration are milliseconds, so 2000 adds two seconds of
	/// spinning.
	/// </summary>
	public int addTimeRotation = 2000;
	
	public int bounceDuration = 200;
	public int bounceImpositionPxl = 20;
	
	/// <summary>
	/// Anticipation starts when symbolsCount of these symbols appear; with the defaults, two of
	/// symbols 11 or 12.
	/// </summary>
	public int[] anticipationSymbols = new int[] {11,12};
	public int symbolsCount = 2;
	public bool activateSymbols = true;

	/// <summary>
	/// Indices of the reels that may show anticipation; by default all five, 0 to 4.
	/// </summary>
	public int[] anticipationReels = new int[] { 0, 1, 2, 3, 4 };

	public OFAnticipationParameters() { }
	public OFAnticipationParameters(JSON json) {
		reelSpeed = json.ToInt("reelSpeed");
		addTimeRotation = json.ToInt("addTimeRotation");
		bounceDuration = json.ToInt("bounceDuration");
		bounceImpositionPxl = json.ToInt("bounceImpositionPxl");
		anticipationSymbols = json.ToArray<int>("anticipationSymbols");
		symbolsCount = json.ToInt("symbolsCount");
		activateSymbols = json.ToBoolean("activateSymbols");
		anticipationReels = json.ToArray<int>("anticipationReels");
	}
	
	/// <summary>
	/// Params for the anticipation. anticipationSymbols are the symbols that will start, symbolsCount is the number of symbols that must appear to start anticipation
	/// </summary>
	public JSON GetAnticipationParametersJSON() {
		// The keys match the ones the JSON constructor reads, so output from this method can be
		// loaded back with the same values.
		JSON json = new JSON();
		json.fields.Add("reelSpeed", reelSpeed);
        json.fields.Add("addTimeRotation", addTimeRotation);
        json.fields.Add("bounceDuration", bounceDuration);
        json.fields.Add("bounceImpositionPxl", bounceImpositionPxl);
        json.fields.Add("anticipationSymbols", anticipationSymbols);
        json.fields.Add("symbolsCount", symbolsCount);
        json.fields.Add("activateSymbols", activateSymbols);
		json.fields.Add("anticipationReels", anticipationReels);
		return json;
	}
}
