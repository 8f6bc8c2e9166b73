// Stand-in for Prism.Forms: Prism.Navigation parameters (INavigationParameters, NavigationParameters, NavigationMode).
using System;
using System.Collections.Generic;
using Prism.Common;

namespace Prism.Navigation
{
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        int Count { get; }
        IEnumerable<string> Keys { get; }
        object this[string key] { get; }
        void Add(string key, object value);
        bool ContainsKey(string key);
        T GetValue<T>(string key);
        bool TryGetValue<T>(string key, out T value);
    }

    public class NavigationParameters : ParametersBase, INavigationParameters
    {
    }

    public enum NavigationMode
    {
        /// <summary>The page was just created and shown (NavigateAsync).</summary>
        New,
        /// <summary>The page shows again because the page above it left (GoBackAsync, back button).</summary>
        Back
    }

    public static class NavigationParametersExtensions
    {
        internal const string NavigationModeKey = "__NavigationMode";

        /// <summary>How the page receiving these parameters was reached; New when the navigation service did not say.</summary>
        public static NavigationMode GetNavigationMode(this INavigationParameters parameters)
        {
            if (parameters != null && parameters.TryGetValue(NavigationModeKey, out NavigationMode mode))
                return mode;
            return NavigationMode.New;
        }

        internal static INavigationParameters WithMode(INavigationParameters parameters, NavigationMode mode)
        {
            parameters = parameters ?? new NavigationParameters();
            if (parameters is ParametersBase list)
                list.Set(NavigationModeKey, mode);
            else if (!parameters.ContainsKey(NavigationModeKey))
                parameters.Add(NavigationModeKey, mode);
            return parameters;
        }
    }
}
