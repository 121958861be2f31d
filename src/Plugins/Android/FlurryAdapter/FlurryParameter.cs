// One name/value pair of a Flurry event (callers fill arrays of it without new, so it is a struct).
public struct FlurryParameter
{
    public string name;
    public string value;
}
