using UnityEngine;

/// <summary>
/// A loading tutorial panel
/// </summary>
public class PanelGameLoadingTutorial : PanelGameLoadingBase
{

}
