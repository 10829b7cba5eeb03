// Stand-in for UniTask's channels (Cysharp.Threading.Tasks.Channel): an unbounded single-reader queue, written with TryWrite and read with ReadAsync or TryRead, over System.Threading.Channels.
using System.Threading;

namespace Cysharp.Threading.Tasks
{
    public static class Channel
    {
        public static Channel<T> CreateSingleConsumerUnbounded<T>()
        {
            return new Channel<T>(System.Threading.Channels.Channel.CreateUnbounded<T>(new System.Threading.Channels.UnboundedChannelOptions { SingleReader = true }));
        }
    }

    public class Channel<T>
    {
        internal Channel(System.Threading.Channels.Channel<T> inner)
        {
            Reader = new ChannelReader<T>(inner.Reader);
            Writer = new ChannelWriter<T>(inner.Writer);
        }

        public ChannelReader<T> Reader { get; }

        public ChannelWriter<T> Writer { get; }
    }

    public class ChannelReader<T>
    {
        private readonly System.Threading.Channels.ChannelReader<T> m_Inner;

        internal ChannelReader(System.Threading.Channels.ChannelReader<T> inner)
        {
            m_Inner = inner;
        }

        /// <summary>The next item, waiting for one; throws when the channel is completed and empty or the token is cancelled.</summary>
        public UniTask<T> ReadAsync(CancellationToken cancellationToken = default)
        {
            return m_Inner.ReadAsync(cancellationToken).AsTask().AsUniTask();
        }

        public bool TryRead(out T item) => m_Inner.TryRead(out item);
    }

    public class ChannelWriter<T>
    {
        private readonly System.Threading.Channels.ChannelWriter<T> m_Inner;

        internal ChannelWriter(System.Threading.Channels.ChannelWriter<T> inner)
        {
            m_Inner = inner;
        }

        public bool TryWrite(T item) => m_Inner.TryWrite(item);
    }
}
