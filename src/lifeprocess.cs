/// <summary>
/// A life process the planner offers, from its row of the lifeprocess table: Type 1 learns, 2
/// plays; learn processes of one kind share a sort. Its stat gains are those of its player_effect
/// row (column effect), which carrying out the week applies.
/// </summary>
public class lifeprocess
{
    public int Id;
    public string Name;
    public string Image;
    public int Type;
    public int sort;
    public int IQ;
    public int Eq;
    public int Stamination;
    public int Memory;
    public int Imagination;
    public int Charm;

    public static lifeprocess create(int id)
    {
        lifeprocess item = new lifeprocess();
        XmlData data = ReadXml.GetData("lifeprocess", id);
        item.Id = id;
        item.Name = data.GetString("Name");
        item.Image = data.GetString("Image");
        item.Type = data.GetInt("Type");
        item.sort = data.GetInt("sort");
        XmlData effectData = ReadXml.GetData("player_effect", data.GetInt("effect"));
        item.IQ = effectData.GetInt("IQ");
        item.Eq = effectData.GetInt("EQ");
        item.Stamination = effectData.GetInt("stamination");
        item.Memory = effectData.GetInt("memory");
        item.Imagination = effectData.GetInt("imagination");
        item.Charm = effectData.GetInt("charm");
        return item;
    }
}
