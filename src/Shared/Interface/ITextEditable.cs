/*
 * Internal contract for appending text, clearing it, and removing from its end.
 */
using System;

namespace Math.Shared.Interface
{
   internal interface ITextEditable
    {
        void AddText(String text);
        void Clear();
        void RemoveEnd();
    }
}
