/// <summary>Null is a room to fight in; the others are buildings.</summary>
public enum BuiType
{
    Null,
    Cemetery,
    Shops,
    DiffusePoint
}

/// <summary>Monsters are fought in order; Falling holds the task items for clearing the room.</summary>
[System.Serializable]
public class EventPoint
{
    public string Monsters = "", Falling = "";
}
