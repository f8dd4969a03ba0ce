/// <summary>
/// Supplies a page view with its element count and fills each element by index.
/// </summary>
public interface UIPageViewDelegate
{
    int GetElementCount();

    void SetElement(int index, UIElement element);
}
