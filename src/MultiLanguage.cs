/*
 * Serializable text entry: an ID and its translations indexed by Language value.
 */
using System;

[Serializable]
public class MultiLanguage {
    public string ID;
    public string[] Text;
}
