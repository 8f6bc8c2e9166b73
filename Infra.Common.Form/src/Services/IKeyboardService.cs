/*
 * Exposes two plain EventHandler events, one for keyboard shown and one for keyboard hidden.
 */
using System;

namespace Infra.Common.Services
{
    public interface IKeyboardService
    {
        event EventHandler KeyboardIsShown;
        event EventHandler KeyboardIsHidden;
    }


}
