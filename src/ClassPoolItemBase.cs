/// <summary>
/// Holds the in-use flag that ClassPool reads and sets. Subclasses implement Clear, which
/// ClassPool.Restore calls to reset their data.
/// </summary>
public abstract class ClassPoolItemBase {
    private bool use    = false;
    
    public abstract void Clear();

    public bool CanUse() {
        return use == false;
    }

    public void Use() {
        use = true;
    }

    public void UnUse() {
        use = false;
    }
}
