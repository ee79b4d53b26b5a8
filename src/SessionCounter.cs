/*
 * Counts app sessions in PlayerPrefs by incrementing and saving the stored index each time an
 * instance is constructed.
 */
using UnityEngine;

public class SessionCounter 
{
    private const string SessionIndexKey = "SessionIndexKey";
    public static SessionCounter Instance;

    public SessionCounter()
    {
        
        // A missing key reads as 0, so the first session stores 1; a stored 4 becomes 5.
        int currentSessionIndex = PlayerPrefs.GetInt(SessionIndexKey, 0) + 1;
        PlayerPrefs.SetInt(SessionIndexKey, currentSessionIndex);
        PlayerPrefs.Save();
        Debug.Log("SessionCounter: " + currentSessionIndex);
        Instance = this;
    }

    public int CurrentSessionIndex
    {
        get
        {
            return PlayerPrefs.GetInt(SessionIndexKey);
        }
        private set
        {
        }
    }
}
