/*
 * Keeps a static reference to the instance, set when its Start runs.
 */
using UnityEngine;

public class Achievement:MonoBehaviour
{
    public static Achievement achieve;

    void Start()
    {
        achieve = this;
    }

    void Update()
    {
    }
}

[System.Serializable]
class AchievementData
{
}
