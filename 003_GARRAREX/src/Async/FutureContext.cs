using System;

namespace GARRAREX.Async
{
    /// <summary>
    /// A Future that carries a value when it succeeds and, from its creation on, a context of the
    /// creator's type (what the callback needs to know about the request it answers).
    /// </summary>
    public class Future<T, TContext> : Future<T>
    {
        protected Future(Action<Future<T, TContext>> lCallback, TContext lContext)
            : base(lCallback == null ? null : lFuture => lCallback((Future<T, TContext>)lFuture))
        {
            base.Context = lContext;
        }

        public static Future<T, TContext> Create(Action<Future<T, TContext>> lCallback, TContext lContext)
        {
            return new Future<T, TContext>(lCallback, lContext);
        }

        /// <summary>
        /// The context given at creation.
        /// </summary>
        public new TContext Context => base.Context is TContext lContext ? lContext : default(TContext);
    }
}
