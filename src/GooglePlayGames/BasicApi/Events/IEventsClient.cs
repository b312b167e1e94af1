namespace GooglePlayGames.BasicApi.Events
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Client used to access Events.  In order to be able to read the event data,
    /// you must ensure that the Event visibility is Revealed in the Events section
    /// of the Google Play developer console.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Fetch all events.
        /// </summary>
        /// <param name="source">The source of the events.</param>
        /// <param name="callback">The callback that is given the list of events.</param>
        void FetchAllEvents(
            DataSource source,
            Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Fetch the specified event by Id.
        /// </summary>
        /// <param name="source">The source of the event.</param>
        /// <param name="eventId">The event identifier.</param>
        /// <param name="callback">The callback that is called with the server status and event.
        /// If the event doesn't exist, the event reference in the callback will be
        /// null.</param>
        void FetchEvent(
            DataSource source,
            string eventId,
            Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increments the specified event.
        /// </summary>
        /// <param name="eventId">The event identifier.</param>
        /// <param name="stepsToIncrement">The number to increment the event.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
