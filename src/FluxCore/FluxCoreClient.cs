using System;
using System.Collections.Generic;
using System.Diagnostics;
using Backend;
using Core.Client;

namespace FluxCore
{
    /// <summary>
    /// Sends requests to the game server, counting them and their response times per channel. A
    /// request the server refuses throws ApiException with its code; one that does not reach it
    /// (code 0) also reports the connection loss.
    /// </summary>
    public class FluxCoreClient
    {
        private readonly Dictionary<FluxCoreClients, int> _counts = new Dictionary<FluxCoreClients, int>();
        private readonly Dictionary<FluxCoreClients, double> _totalMilliseconds = new Dictionary<FluxCoreClients, double>();

        public int requestCount(FluxCoreClients client)
        {
            int count;
            return _counts.TryGetValue(client, out count) ? count : 0;
        }

        /// <summary>
        /// Average response time in milliseconds; 0 before the first request.
        /// </summary>
        public double averageResponseTime(FluxCoreClients client)
        {
            var count = requestCount(client);
            return count == 0 ? 0 : _totalMilliseconds[client] / count;
        }

        public TResult Send<TResult>(FluxCoreClients client, Func<TResult> request)
        {
            var watch = Stopwatch.StartNew();
            try
            {
                var result = request();
                ServerStatusHandler.ReportReachable();
                return result;
            }
            catch (ServerException e)
            {
                if (e.Code == 0)
                {
                    ServerStatusHandler.ReportUnreachable();
                }

                throw new ApiException(e.Code, e.Message);
            }
            finally
            {
                _counts[client] = requestCount(client) + 1;
                double total;
                _totalMilliseconds.TryGetValue(client, out total);
                _totalMilliseconds[client] = total + watch.Elapsed.TotalMilliseconds;
            }
        }

        public void Send(FluxCoreClients client, Action request)
        {
            Send(client, () =>
            {
                request();
                return true;
            });
        }
    }
}
