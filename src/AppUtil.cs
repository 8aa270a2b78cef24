using UnityEngine;

/// <summary>
/// Keeps the player's progress between runs.
/// </summary>
public static class AppUtil
{
	/* Records that mini-game number game was finished, saved at once */
	public static void Save (int game)
	{
		PlayerPrefs.SetInt ("game" + game, 1);
		PlayerPrefs.Save ();
	}
}
