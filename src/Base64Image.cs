/// <summary>
/// Holds Base64 text in one public static string field.
/// </summary>
public static class Base64Image {
    /// <summary>
    /// Not readonly; chunks embed newlines that a decoder must skip.
    /// </summary>
    public static string image =
        "iVBORw0KGgoAAAANSUhEUgAAAQAAAAEACAIAAADTED8xAAAACXBIWXMAAAsTAAALEwEAmpwYAAAA\n" +
        "B3RJTUUH3gIFFSYVHRBy+QAAIABJREFUeNrsved3lPeZPj69997Ue0WoIBAIiWoEGBsblziJ09Zb\n" +
        "ztl2dl/uuecJnHDLkV5VH1FrQQhuICCRE\n" +
        "";
}
