/*
 * Content kinds: None is zero, followed by Video, Image, PPT and PDF.
 */
using Math.Shared;
using System;

namespace Math.Shared.Model
{
    public enum CodeContentType
    {
        None = 0,
        Video = 1,
        Image = 2,
        PPT = 3,
        PDF = 4
    }
}
