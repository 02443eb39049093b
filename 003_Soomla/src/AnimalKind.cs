public class AnimalKind
{
    /// <summary>
    /// Pairs a kind name with an integer code; the constructor sets both and both stay publicly
    /// settable.
    /// </summary>
    public string kind_string { get; set; }
    public int kind_hex { get; set; }

    public AnimalKind(string _kind_string, int _kind_hex)
    {
        this.kind_string = _kind_string;
        this.kind_hex = _kind_hex;
    }
}
