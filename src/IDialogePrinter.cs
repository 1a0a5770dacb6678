/// <summary>
/// Contract for a dialogue printer: set a speaker name, print text, check whether printing
/// finished, or break off.
/// </summary>
public interface IDialogePrinter
{
    void Break();
    void SetName(string name);
    void Print(string text);
    bool IsPrinted();
}
