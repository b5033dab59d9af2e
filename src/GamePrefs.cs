/*
 * Static typed accessors over the Prefs key-value store for score, best score, money, mute and
 * bike ownership and choice. Every setter except Score flushes at once; Score is written every
 * frame during play.
 */
using UnityEngine;

public class GamePrefs : MonoBehaviour
{
    public static int Score
    {
		get 
		{
			return Prefs.Get("score", 0);
		}

		set 
		{
			Prefs.Set("score", value);
		}
	}

    public static int BestScore
    {
		get 
		{
			return Prefs.Get("best_score", 0);
		}
		
		set 
		{
			Prefs.Set("best_score", value);
			Prefs.Flush();
		}
	}

    public static int Money
    {
		get 
		{
			return Prefs.Get("money", 0);
		}
		
		set 
		{
			Prefs.Set("money", value);
			Prefs.Flush();
		}
	}

    public static bool isMuted
    {
		get 
		{
            return Prefs.Get("isMuted", false);
		}
		
		set 
		{
            Prefs.Set("isMuted", value);
			Prefs.Flush();
		}
	}

    public static bool GetMotoAvailable(MotoEnum moto)
    {
        // The Harley counts as owned without a stored key. Other bikes use a key built from the
        // enum member's name.
        if (moto == MotoEnum.Harley)
        {
            return true;
        }

        return Prefs.Get("has_moto_" + moto, false);
    }

    public static void SetMotoAvailable(MotoEnum moto)
    {
        Prefs.Set("has_moto_" + moto, true);
        Prefs.Flush();
    }

    /// <summary>
    /// Index into Player.motos, used when the bike is built.
    /// </summary>
    public static int SelectedMoto
    {
        get
        {
            return Prefs.Get("selected_moto", 0);
        }

        set
        {
            Prefs.Set("selected_moto", value);
            Prefs.Flush();
        }
    }
}
