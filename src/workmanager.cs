using System.Collections.Generic;

/// <summary>
/// The jobs the player can take, opened by effects; they belong to the current record, so they
/// are saved with it and a new child starts with none.
/// </summary>
public class workmanager
{
    static workmanager instance;

    public static workmanager InstanceWorkmanager
    {
        get
        {
            if (instance == null)
                instance = new workmanager();
            return instance;
        }
    }

    public List<int> MyworkInts { get { return record_manager.InstanceManagerRecord.CurrentRecord.MyworkInts; } }
}
