using System;

// The sheep counts of a level, as the game rules give them to the menus.
[Serializable]
public class LevelState {
    public int NbSheepAtStart;
    public int NbSheepToSave;
    public int NbSavedSheep;
    public int NbSheepSavable;
    public int NbSheepKilled;
    public bool GoldenSheepFound;
    public string SpecialSheepFound;
}
