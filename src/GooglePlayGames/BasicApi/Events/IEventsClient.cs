#if (UNITY_ANDROID || UNITY_IPHONE || UNITY_IOS || UNITY_WP8 || UNITY_WINRT || (UNITY_OSX && GPG_TVOS_SUPPORT)) && !UNITY_EDITOR

using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Events client. This is the main entry point for the Events API
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Fetches all events.  This will complete even if there is an error so the return code
        /// must be checked.  On success, will use current locale.
        /// </summary>
        /// <param name="source">Data source.</param>
        /// <param name="callback">Callback.</param>
        void FetchAllEvents(DataSource source,
            Action<ResponseStatus, List<IEvent>> callback);


        /// <summary>
        /// Fetches the event with the given ID.  This will complete even if there is an error so the
        /// return code must be checked.
        /// </summary>
        /// <param name="source">Data source.</param>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="callback">Callback.</param>
        void FetchEvent(DataSource source, string eventId,
            Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increments the event with the given ID.  This is a fire and forget call so it will not
        /// notify if the attempted increment failed.
        /// </summary>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="stepsToIncrement">Steps to increment.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}

#endif
