/*
 * Plain holders for one send: the batch of requests, a string-keyed lookup and a stream flag, plus
 * each request's message, callback and state.
 */
using System.Collections.Generic;

namespace VALMEBEX.WebSync.Core
{
	internal class ClientSendState
	{
		public ClientRequest[] Requests { get; set; }
		public Dictionary<string, ClientRequest> RequestMapping { get; set; }
		public bool Stream { get; set; }
	}

	internal class ClientRequest
	{
		public Message Message { get; set; }
		public SingleCallback<ClientResponseArgs> Callback { get; set; }
		public object State { get; set; }
	}
}
