/*
 * Holds the game status as a static value and applies the saved mute setting to the sound manager
 * at start.
 */
using UnityEngine;

public class Game : MonoBehaviour
{
	static StatusEnum m_status;
    public static StatusEnum status
    {
        get { return m_status; }
        set { m_status = value; }
    }

	public static bool isPlaying
	{
		get
		{
			return m_status == StatusEnum.Play;
		}
	}

	void Start()
	{
        FSoundManager.isMuted = GamePrefs.isMuted;
	}
}
