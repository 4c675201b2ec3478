using System;
using System.Net;

namespace Petabridge.Cmd.Util
{
    public static class EndpointParser
    {
        /// <summary>
        /// Parses "host:port": an IP address (IPv6 in brackets) gives an IPEndPoint, a host name a
        /// DnsEndPoint. Throws ArgumentException naming the input for anything else.
        /// </summary>
        public static EndPoint Parse(string address)
        {
            var colon = address.LastIndexOf(':');
            if (colon > 0 && int.TryParse(address.Substring(colon + 1), out var port) && port >= 1 && port <= IPEndPoint.MaxPort)
            {
                var host = address.Substring(0, colon);
                switch (Uri.CheckHostName(host))
                {
                    case UriHostNameType.Dns:
                        return new DnsEndPoint(host, port);
                    case UriHostNameType.IPv4:
                    case UriHostNameType.IPv6 when host.StartsWith('['):
                        return new IPEndPoint(IPAddress.Parse(host.Trim('[', ']')), port);
                }
            }
            throw new ArgumentException("invalid address " + address + ", expected host:port");
        }
    }
}
