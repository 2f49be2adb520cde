/*
 * Creates tickets of a chosen subtype by reflection and posts them as JSON through the serialized
 * HTTP component, which Init must configure first.
 */
using UnityEngine;

namespace MidaVel.Plugin.ZenDesk
{
	public class ZenDeskController : MonoBehaviour
	{
		public delegate void HTTPCallback(bool success, long responseCode, string data);
		
		[SerializeField] ZenDeskHTTP http;

		public ZenDeskController() { }

		public void Init(string zenDeskUrl)
		{
			http.Init(zenDeskUrl);

		}



		/// <summary>
		/// t needs a public constructor taking name, email and message in that order.
		/// </summary>
		public ZenDeskTicket GetTicket(System.Type t, string name, string email,string message)
		{
			object[] parameters = { name,  email, message};
			return (ZenDeskTicket)System.Activator.CreateInstance(t, parameters);
		}

		// Send
		public void Send(ZenDeskTicket ticket, HTTPCallback callback)
		{
			string token = http.BuildToken(ticket.email);
			http.Send(ticket.ToJSONString(), token, callback);
		}
	}
}
