// The result of checking a room against a franchise's contract requirements
public class Validations {
    public int size;
    public bool sizeValid;
    public int franchiseItems;
    public bool franchiseItemsValid;
    public int counters;
    public bool counterValid;
}
