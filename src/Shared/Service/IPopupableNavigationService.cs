/*
 * Internal navigation contract for pushing and popping Rg popup pages, animated unless false is
 * passed.
 */
using System;
using System.Threading.Tasks;
using FFImageLoading;
using FreshMvvm;
using Rg.Plugins.Popup.Pages;


namespace Math.Shared.Service
{
    interface IPopupableNavigationService
    {
        Task PushPopupPage(PopupPage page, bool animate = true);

        Task PopPopupPage(bool animate = true);
    }
}
