/*
 * Holds a static table of achievements keyed by name, filled in Start, and wraps MNDirect calls
 * for posting scores and unlocking achievements. UnlockAchievement keeps a PlayerPrefs key per
 * name, so each achievement is sent at most once for a given set of saved preferences.
 */
using UnityEngine; 
using System.Collections.Generic;
using PlayPhone.MultiNet;


public class OnlineFeatures : MonoBehaviour 
{	
	/// <summary>
	/// Shared by the static methods; UnlockAchievement reads it, so Start must have filled it
	/// before the first unlock of any name not yet in PlayerPrefs.
	/// </summary>
	static private Dictionary<string,Achievement> achievements = new Dictionary<string, Achievement>();
	
	/// <summary>
	/// name repeats the dictionary key; id is a text label, empty for most entries, and is not what
	/// gets sent on unlock.
	/// </summary>
	public class Achievement
	{
		public string name = string.Empty;
		public string id = string.Empty;
	}
	
	void Start () 
	{
		// The dictionary is static, so a reloaded scene or a second instance fills it afresh.
		achievements.Clear();
		
		Achievement newAchievement1 = new Achievement();
		newAchievement1.name = "grp.supporter";
		newAchievement1.id = "Supporter";
		achievements.Add("grp.supporter",newAchievement1);
		
		Achievement newAchievement2 = new Achievement();
		newAchievement2.name = "grp.expert";
		newAchievement2.id = "Expert";
		achievements.Add("grp.expert",newAchievement2);
		
		Achievement newAchievement3 = new Achievement();
		newAchievement3.name = "grp.perfectentry";
		newAchievement3.id = string.Empty;
		achievements.Add("grp.perfectentry",newAchievement3);
		
		Achievement newAchievement4 = new Achievement();
		newAchievement4.name = "grp.superdive";
		newAchievement4.id = string.Empty;
		achievements.Add("grp.superdive",newAchievement4);
		
		Achievement newAchievement6 = new Achievement();
		newAchievement6.name = "grp.airplanejump";
		newAchievement6.id = string.Empty;
		achievements.Add("grp.airplanejump",newAchievement6);
		
		Achievement newAchievement7 = new Achievement();
		newAchievement7.name = "grp.hitrocks";
		newAchievement7.id = string.Empty;
		achievements.Add("grp.hitrocks",newAchievement7);
		
		Achievement newAchievement8 = new Achievement();
		newAchievement8.name = "grp.mixed";
		newAchievement8.id = string.Empty;
		achievements.Add("grp.mixed",newAchievement8);
		
		Achievement newAchievement9 = new Achievement();
		newAchievement9.name = "grp.crazy";
		newAchievement9.id = string.Empty;
		achievements.Add("grp.crazy",newAchievement9);
		
		Achievement newAchievement10 = new Achievement();
		newAchievement10.name = "grp.last";
		newAchievement10.id = string.Empty;
		achievements.Add("grp.last",newAchievement10);
		
		Achievement newAchievement11 = new Achievement();
		newAchievement11.name = "grp.conquered";
		newAchievement11.id = string.Empty;
		achievements.Add("grp.conquered",newAchievement11);
	}
	
	void Update () 
	{
	
	}
	
	/// <summary>
	/// The game set is selected before PostGameScore, which posts myScore to the current default
	/// set; id here is that set.
	/// </summary>
	public static void SubmitScore(string name, int id, int myScore)
	{
		MNDirect.SetDefaultGameSetId(id);
		MNDirect.PostGameScore(myScore);
	}
	
	static public void UnlockAchievement(string name, int id)
	{
		// Trace: a first call with grp.expert finds no key, unlocks numeric id 7 through the
		// provider and stores grp.expert = 1; any later call only logs.
		if (!PlayerPrefs.HasKey(name))
		{
			// A name not added in Start throws KeyNotFoundException here, before anything is sent
			// or saved.
			Achievement achievement = achievements[name];
			 
			// The caller's numeric id is sent, not the Achievement's id string.
			MNDirect.GetAchievementsProvider().UnlockPlayerAchievement(id);
			
			Debug.Log("Achivement " + achievement.name + " unlocked.");
			
			// Stored only after the provider call returns, and saved at once so the unlock
			// survives a restart.
			PlayerPrefs.SetInt(name,1);
			PlayerPrefs.Save();
		}
		else
		{
			Debug.Log ("Achievement " + name + " already unlocked.");
		}		
	}

}
