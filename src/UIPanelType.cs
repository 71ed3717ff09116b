/// <summary>
/// The panels UIManager keeps on its stack; each loads from "UIpanel/Panel_" + its name.
/// </summary>
public enum UIPanelType { mainMenu, mail, activity, skill, task }
