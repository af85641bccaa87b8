/*
 * Defines a serializable width-and-height pair and four picture file format values.
 */
using System;
using System.Diagnostics.CodeAnalysis;

[Serializable]
public struct Resolution
{
    public int Width;
    public int Height;
}

public enum PictureExtension
{
    PNG,      
    JPG,      
    EXR,      
    TGA       
}
