using System;

// What a sheep keeps from one state to the next.
[Serializable]
public struct SheepProperties {
    public int SheepID;
}
