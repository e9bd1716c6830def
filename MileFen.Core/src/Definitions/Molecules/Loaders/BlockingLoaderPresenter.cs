/*
 * Keeps one blocking loader visible while any caller still holds a show request. Each token has a
 * counter that a show raises and a hide lowers, and after a hide the loader stays active while any
 * counter is above zero. The loader comes from the injected factory and is recreated when it is
 * missing or disposed, so requests made after Dispose build a new one.
 */
using System;
using System.Collections.Generic;

namespace MileFen.Core.Definitions.Molecules.Loaders
{
    /// <summary>
    /// Implements loader presenter contract to prevent showing multiple loaders on the same time.
    /// </summary>
    public class BlockingLoaderPresenter : IBlockingLoaderPresenter, IDisposable
    {
        private readonly Func<IBlockingLoader> _createBlockingLoader;

        private readonly object _lock = new object();
        private readonly Dictionary<string, int> _requestsPerToken = new Dictionary<string, int>();
        private IBlockingLoader? _blockingLoader;

        /// <summary>
        /// Creates new instance of <see cref="BlockingLoaderPresenter" />.
        /// </summary>
        /// <param name="createBlockingLoader">Factory that creates the blocking loader.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public BlockingLoaderPresenter(Func<IBlockingLoader> createBlockingLoader)
        {
            _createBlockingLoader = createBlockingLoader;
            // The factory is checked before the constructor calls it to create the first loader.
            if (_createBlockingLoader == null) throw new ArgumentNullException(nameof(createBlockingLoader));
            CreateBlockingLoader();
        }

        /// <summary>
        /// Request loader to be shown or hidden with the identifier token.
        /// </summary>
        /// <param name="show">True to show loader; otherwise false.</param>
        /// <param name="token">indentifier token. Default is string.empty.</param>
        public void Request(bool show, string? token = "")
        {
            // A null token shares the counter of the default empty token.
            if (token == null) token = string.Empty;

            if (show)
            {
                RequestShow(token);
            }
            else
            {
                RequestHide(token);
            }
        }

        /// <summary>
        /// Hide all loaders.
        /// </summary>
        public void Reset()
        {
            // With no counts left, the next hide for any token finds none above zero and hides the
            // loader.
            _requestsPerToken.Clear();
            UpdateLoaderActiveState(false);
        }

        private void RequestShow(string token)
        {
            lock (_lock)
            {
                if (_requestsPerToken.ContainsKey(token))
                {
                    _requestsPerToken[token]++;
                }
                else
                {
                    _requestsPerToken.Add(token, 1);
                }
            }

            UpdateLoaderActiveState(true);
        }

        private void RequestHide(string token)
        {
            lock (_lock)
            {
                if (_requestsPerToken.ContainsKey(token))
                {
                    _requestsPerToken[token]--;
                    // Extra hides stop at zero, so show, hide, hide leaves 0, and the next show
                    // brings it back to 1.
                    if (_requestsPerToken[token] < 0) _requestsPerToken[token] = 0;
                }

                // Any remaining count keeps the loader up. After show("a"), show("b") and
                // hide("a") the counts are 0 and 1, so it stays active. A hide for an unknown
                // token still runs this check.
                foreach (var tokenRequests in _requestsPerToken)
                {
                    if (tokenRequests.Value > 0)
                    {
                        UpdateLoaderActiveState(true);
                        return;
                    }
                }
            }

            UpdateLoaderActiveState(false);
        }

        private void UpdateLoaderActiveState(bool active)
        {
            // The factory may return null, and in that case the state change is dropped.
            if (_blockingLoader == null) CreateBlockingLoader();
            if (_blockingLoader == null) return;

            try
            {
                _blockingLoader.Active = active;
            }
            catch (ObjectDisposedException)
            {
                // A disposed loader is replaced and the state is set once more; a second failure
                // is not caught.
                CreateBlockingLoader();
                if (_blockingLoader != null) _blockingLoader.Active = active;
            }
        }

        private void CreateBlockingLoader()
        {
            _blockingLoader = _createBlockingLoader.Invoke();
        }

        /// <inheritdoc />
        public void Dispose()
        {
            if (_blockingLoader != null)
            {
                _blockingLoader.Dispose();
                // Clearing the field lets a later request build a fresh loader through
                // UpdateLoaderActiveState.
                _blockingLoader = null;
            }

            _requestsPerToken.Clear();
        }
    }
}
