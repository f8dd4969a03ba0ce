/// <summary>
/// Progression bar interface
/// </summary>
public abstract class ProgressBar : AObject {
    /// <summary>
    /// Sets value of current progress of some operation. Must be in range of [0..1].
    /// </summary>
    public abstract void SetProgress (float progress);
}
