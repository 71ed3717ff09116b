using UnityEngine;

/// <summary>
/// The WeGame platform's client link; only a WeGame build puts it in a scene.
/// </summary>
public class wegame : MonoBehaviour
{
    public static wegame Instance;

    public bool wegameDlc;
    public ulong railId;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The rail utilities; null while no WeGame client runs.
    /// </summary>
    public rail.IRailUtils GetRailUtils()
    {
        return null;
    }
}
