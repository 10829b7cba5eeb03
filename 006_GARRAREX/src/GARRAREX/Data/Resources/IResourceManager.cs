using System;
using GARRAREX.Async;

namespace GARRAREX.Data.Resources
{
    public enum ResourceIssueType
    {
        NotFound,
        DownloadError,
        Unknown
    }

    public enum ResourceIssueState
    {
        Raised,
        Resolved
    }

    public enum ResourceFailureCode
    {
        /// <summary>
        /// Codes start at 1, and the rest follow as 2, 3 and 4. An unset field holds 0, which names
        /// no failure.
        /// </summary>
        RESOURCE_UNLOADED_EXTERNALLY = 1,
        NOT_FOUND_AT_CDN,
        NO_RESOURCE_HANDLER_FOR_TYPE,
        CACHE_NOT_FOUND,
    }

    public interface IResourceManager
    {
        bool CachingEnabled { get; set; }
        event Action<ResourceIssueEvent> OnResourceIssueEvent;

        /// <summary>
        /// The result comes back as a Future and, if a callback is given, also through it. Options
        /// and callback may both be left null.
        /// </summary>
        Future<TResource> Get<TResource>(string url, ResourceOptions options = null,
            Action<Future<TResource>> callback = null);

        /// <summary>
        /// Loads the resource ahead of its use so that it sits in the cache; the future tells when
        /// it is there.
        /// </summary>
        Future<TResource> PreCache<TResource>(string url, ResourceOptions options = null)
        {
            return Get<TResource>(url, options);
        }

        bool Release<TResource>(TResource resource) where TResource : class;

        void Unload<TResource>(TResource resource) where TResource : class;

        void UnloadAll();

        void Purge<TResource>(string url, ResourceOptions options = null);

        bool Resume();

        ResourceStatistics GetStatistics();
    }
}
