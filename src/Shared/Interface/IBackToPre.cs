/*
 * Contract for pages that handle going back and refreshing their own content.
 */
using System;

namespace Math.Shared.Interface
{
    public interface IBackToPre
    {
        void OnBack();
        void Refresh();
    }
}
