using UnityEngine;

/// <summary>
/// GlobalVariables class - commont variables, no instances
/// </summary>
public class GlobalVariables
{
    public static readonly int ExtraMarbleA_Availabile = 2;  //Available only 2 times
    public static readonly int ExtraMarbleACost = 15;

    public static readonly int ExtraMarbleB_Availabile = 10; //Available only 10 times
    public static readonly int ExtraMarbleBCost = 25;

    //Time video
    public static readonly double RewardVideoWaitingMinutes = 5d; //Minutes, every 5 minutes

    //Coins
    public static readonly int RewardVideoCoins = 30; //30 coins per video
    public static int RewardVideoEndGameCoins
    {
        get
        {
            // The score is clamped to 0..40 before adding. Score 12 gives 42, score 55 gives 70, a
            // negative score gives 30.
            return RewardVideoCoins + Mathf.Clamp(PointsManager.Instance.GetCurrentScore, 0, 40);
        }
    }

    //Shaders
    public static readonly int Material_EmissionColor = Shader.PropertyToID("_EmissionColor");
    /// <summary>
    /// Property IDs are cached once so material calls avoid string lookups.
    /// </summary>
    public static readonly int Material_Color = Shader.PropertyToID("_Color");
    public static readonly int Material_MainTex = Shader.PropertyToID("_MainTex");

    //Marble position
    public static Vector3 EndMarblePosition
    {
        get
        {
            // The integer Random.Range excludes its max, so it returns 0 or 1: x is offset by -0.2
            // or +0.2 with equal chance.
            return (CameraController.Instance.cameraTrans.position + new Vector3(Random.Range(0, 2) == 0 ? -0.2f : 0.2f, 0, 0));
        }
    }

    //Reached the end of current levels 
    public static bool reachedEndOfLevels = false;
}
