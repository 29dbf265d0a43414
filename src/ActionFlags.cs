// The truck's actions that have their own camera view.
public enum ActionFlags
{
    None = 0,
    CollectTrashAction,
    ClearTrashAction
}
