/// <summary>
/// One bag stack: an item id, its display name and a double amount.
/// </summary>
public class BagItem
{
    public string Id, Name;
    public double Amount;

    public BagItem(string id, string name, double amount)
    {
        Id = id;
        Name = name;
        Amount = amount;
    }
}
