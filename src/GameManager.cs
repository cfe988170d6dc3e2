/*
 * Keeps best level times in a static array indexed by scene build index, with -1 meaning unset,
 * and persists them through PlayerPrefsX under "times".
 */
using UnityEngine;

public class GameManager 
{
    static float[] bestTimes = new float[5] { -1, -1, -1, -1, -1 };

    public static bool AddNewBest(int index, float time)
    {
        bool isNew = false;
        // A time is stored when the index fits and it beats the old time or none exists; each
        // change is saved at once.
        if (index < bestTimes.Length)
        {
            if (bestTimes[index] > time || bestTimes[index] < 0)
            {
                bestTimes[index] = time;
                isNew = true;
                Save();
            }
        }
        return isNew;
    }

    public static float GetTime(int index)
    {
        if (index < bestTimes.Length)
        {
            return bestTimes[index];
        }

        // An out-of-range index reads as 0, unlike the -1 of an unset slot.
        return 0;
    }

    public static bool Save()
    {
        return PlayerPrefsX.SetFloatArray("times", bestTimes);
    }

    public static bool Load()
    {
        if (!PlayerPrefs.HasKey("times"))
            return false;

        bestTimes = PlayerPrefsX.GetFloatArray("times");

        return true;
    }

    public static void ResetSaves()
    {
        // Clears storage and the times in memory, so a later Save does not bring them back.
        PlayerPrefs.DeleteKey("times");
        bestTimes = new float[5] { -1, -1, -1, -1, -1 };
    }
}
