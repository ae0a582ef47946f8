/*
 * Declares an events client: both fetches report a ResponseStatus and their result through a
 * callback, while incrementing by a step count returns nothing.
 */
namespace GooglePlayGames.BasicApi.Events
{
    using GooglePlayGames.BasicApi;
    using System;
    using System.Collections.Generic;

    public interface IEventsClient
    {
        void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);
        void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
