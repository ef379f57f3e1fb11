/*
 * Forwards every Stream operation to a wrapped stream. On Dispose it drops the reference without
 * closing the wrapped stream, so the wrapper can outlive the data it pointed to. After disposal
 * the Can properties report false, and every forwarding member throws ObjectDisposedException
 * through WrappedStream. The wrapped stream's own lifetime stays with whoever created it.
 */
using System.IO;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// 別のストリームを包むストリーム
    /// 破棄されると包んだストリームへの参照を手放すので、BitmapImage がこのストリームを持ち続けても画像データは解放される
    /// </summary>
    public class WrappingStream : Stream
    {
        private Stream? _streamBase;

        public WrappingStream(Stream streamBase)
        {
            // Null is rejected up front, so WrappedStream only throws after disposal.
            _streamBase = streamBase ?? throw new ArgumentNullException(nameof(streamBase));
        }

        public override bool CanRead => _streamBase?.CanRead ?? false;

        public override bool CanSeek => _streamBase?.CanSeek ?? false;

        public override bool CanWrite => _streamBase?.CanWrite ?? false;

        public override long Length => WrappedStream.Length;

        public override long Position
        {
            get => WrappedStream.Position;
            set => WrappedStream.Position = value;
        }

        public override void Flush() => WrappedStream.Flush();

        public override int Read(byte[] buffer, int offset, int count) => WrappedStream.Read(buffer, offset, count);

        public override long Seek(long offset, SeekOrigin origin) => WrappedStream.Seek(offset, origin);

        public override void SetLength(long value) => WrappedStream.SetLength(value);

        public override void Write(byte[] buffer, int offset, int count) => WrappedStream.Write(buffer, offset, count);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // 包んだストリームは閉じずに参照だけを手放す
                _streamBase = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Single gate for all forwarding members; the null check is what turns use after disposal
        /// into ObjectDisposedException.
        /// </summary>
        private Stream WrappedStream => _streamBase ?? throw new ObjectDisposedException(nameof(WrappingStream));
    }
}
