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
        /// An image: with image options the resource is a texture.
        /// </summary>
        Future<UnityEngine.Texture2D> Get(string url, ImageOptions options, Action<Future<UnityEngine.Texture2D>> callback = null)
        {
            return Get<UnityEngine.Texture2D>(url, options, callback);
        }

        /// <summary>
        /// As Get, with a context the returned future carries to the callback. Cancelling the
        /// returned future leaves the load going but hears no more of it.
        /// </summary>
        Future<TResource, TContext> Get<TResource, TContext>(string url, ResourceOptions options,
            Action<Future<TResource, TContext>> callback, TContext context)
        {
            Future<TResource, TContext> result = Future<TResource, TContext>.Create(callback, context);
            Get<TResource>(url, options, request =>
            {
                if (request.IsSuccess)
                    result.Resolve(request.Get());
                else if (request.IsFailure)
                    result.Reject(request.GetFailure());
                else
                    result.AttemptCancel();
            });
            return result;
        }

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
