/*
 * Numeric tags for kinds of input content: Normal is zero, and the other kinds sit at 100 and up.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Math.Shared.Control
{
    public enum InputContent
    {
        Normal = 0,
        Repeating = 100,
        Denominator = 101,
        Molecule = 102,
    }
}
