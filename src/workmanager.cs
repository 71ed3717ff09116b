using System.Collections.Generic;

/// <summary>
/// The jobs the player can take, opened by effects.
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

    public List<int> MyworkInts = new List<int>();
}
