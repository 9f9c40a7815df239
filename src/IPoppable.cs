/// <summary>
/// Show and hide calls, Pop and Unpop, each with separate start and end variants.
/// </summary>
public interface IPoppable
{
    void Pop();
    void PopEnd();
    void PopStart();
    void Unpop();
    void UnpopStart();
    void UnpopEnd();
}
