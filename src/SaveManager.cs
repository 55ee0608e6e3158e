using UnityEngine;
using System;

/// <summary>
/// The whole save is one serializable object.
/// </summary>
[Serializable]
class SavedData
{
    //Cell type holds parameters such as plugged, wet, fertilize, seed, gt (growth progress);
    public Cell[,] cells;
    //Vehicle to save consist of VehicleWithCargoScript parameters set, cargo amount and dynamic rotation, position
    public VehicleToSave[] vehs;
    //Livestock amount of money, E T N cattle cows, goats, sheeps and grain amount
    public int[] livestock;

    public float[] GranariesResourceAmount;
    //Tutorial tutorialProgress saving
    public int TutorialProgress;
    //Level progress saving
    public int Progress;
	//Player money amount
	public float money;
	//Maximum available planting vehicles 
	public int MaximumAvailableVehicles;
    //Hints livestock
    public bool[] hintsLivestock;
}
[Serializable]
public class Cell
{
    public bool Plugged;
    public bool Wet;
    public bool Fertilize;
    public int Seed;
    public float GrowProgress;

    /// <summary>
    /// Arguments follow field order: plugged, wet, fertilize, seed, growth progress.
    /// </summary>
    public Cell(bool P, bool W, bool F, int S, float GP)
    {
        Plugged = P;
        Wet = W;
        Fertilize = F;
        Seed = S;
        GrowProgress = GP;
    }
}
[Serializable]
public class TrailersToSave
{
    public int TrailerPrefabIndex;
    public int SeedType;
    public float Cargo_Amount;
    /// <summary>
    /// Position x, y, z, then rotation x, y, z, w; e.g. position (1,2,3) with rotation (0,0,0,1)
    /// gives [1,2,3,0,0,0,1].
    /// </summary>
    public float[] Transf = new float[7];
    public TrailersToSave(int TP_i, int ST, float C_A, Vector3 posit, Vector4 rotat)
    {
        TrailerPrefabIndex = TP_i;
        SeedType = ST;
        Cargo_Amount = C_A;

        Transf[0] = posit.x;
        Transf[1] = posit.y;
        Transf[2] = posit.z;
        Transf[3] = rotat.x;
        Transf[4] = rotat.y;
        Transf[5] = rotat.z;
        Transf[6] = rotat.w;
    }
}
