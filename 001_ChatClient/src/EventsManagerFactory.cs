/*
 * Callback type that builds an IEventsManager from an events provider and a string id.
 */
namespace ChatClient {
  public delegate IEventsManager EventsManagerFactory(IEventsProvider provider, string id);
}
