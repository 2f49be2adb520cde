using System.Collections.Generic;


namespace MidaVel.Plugin.ZenDesk
{
	/// <summary>
	/// Zen desk ticket.
	/// THIS NOTE IS FOR THE ZenDesk API.
	/// This is the 'old' API: (2014)
	/// https://developer.zendesk.com/rest_api/docs/unified/tickets#create-ticket-with-comment
	/// 
	/// </summary>
	public abstract class ZenDeskTicket
	{
		/// <summary>
		/// JSON keys of the ticket create payload; renaming any breaks the request shape.
		/// </summary>
		protected const string TICKET_TITLE = @"request";
		protected const string SUBJECT_TITLE = @"subject";
		protected const string COMMENT_TITLE = @"comment";
		protected const string BODY_TITLE = @"body";
		protected const string REQUESTER_TITLE = @"requester";
		protected const string NAME_TITLE = @"name";
		protected const string EMAIL_TITLE = @"email";
		protected const string CUSTOM_FIELDS_TITLE = @"custom_fields";

		// From here under it a hardcoded MidaVel ZenDesk setup specifics.
		protected const long CUSTOM_FIELD_SYSTEM_INFO = 114101521692; // should have "id"; and "value";
		/// <summary>
		/// Listed for reference; the client never sets this field itself.
		/// </summary>
		protected const long CUSTOM_FIELD_RESPONSE_LOG = 360005972231; // should have value containing the response.

		public string title;

		public string message;
		public string name;
		public string email;

		/// <summary>
		/// Grows by one per AddCustomField call and is never cleared.
		/// </summary>
		protected object[] customFieldsArray = new object[] { };

		// Constructor
		protected ZenDeskTicket(string name, string email, string message)
		{

			this.message = message;
			this.name = name;
			this.email = email;
			// Subclasses are expected to overwrite this default subject.
			this.title = "Zendesk (non-specific) ticket";
		}


		/// <summary>
		/// Returns a Zendesk confirm JSON string
		/// </summary>
		/// <returns>Return string.</returns>
		public virtual string ToJSONString()
		{
			// NOTE : The response_log is added by the server! The phone or browser can only access system_info.
			// So (for now) we have to bake the system info manually ourselves.
			AddCustomField(CUSTOM_FIELD_SYSTEM_INFO, GetSystemInfo());


			// Builds
			// {"request":{"subject","comment":{"body"},"requester":{"name","email"},"custom_fields":[...]}}.
			Dictionary<string, object> Ticket = new Dictionary<string, object>();
			Dictionary<string, object> TicketData = new Dictionary<string, object>();
			Dictionary<string, object> Comment = new Dictionary<string, object>();
			Dictionary<string, object> Requester = new Dictionary<string, object>();

			Ticket.Add(TICKET_TITLE, TicketData);
			TicketData.Add(SUBJECT_TITLE, title);
			TicketData.Add(COMMENT_TITLE, Comment);
			TicketData.Add(REQUESTER_TITLE, Requester);
			TicketData.Add(CUSTOM_FIELDS_TITLE, customFieldsArray);

			Comment.Add(BODY_TITLE, message);

			Requester.Add(NAME_TITLE, name);
			Requester.Add(EMAIL_TITLE, email);

			// Serialised with LitJson; the ToString call is a no-op.
			string str = LitJson.JsonMapper.ToJson(Ticket);
			return str.ToString();

		}


		/// <summary>
		/// Add the customer field to the JSON C# formatted structure customFieldsArray
		/// </summary>
		/// <param name="id"></param>
		/// <param name="value"></param>
		public virtual void AddCustomField(long id, string value)
		{
			Dictionary<string, object> CustomIDValuePair = new Dictionary<string, object>();
			CustomIDValuePair.Add("id", id);
			CustomIDValuePair.Add("value", value);
			// Resizing copies the array each time, which is fine for a handful of fields.
			System.Array.Resize(ref customFieldsArray, customFieldsArray.Length + 1);
			customFieldsArray[customFieldsArray.Length - 1] = CustomIDValuePair;

		}

		/// <summary>
		/// Gets the game info.
		/// </summary>
		/// <returns>The game info.</returns>
		protected abstract string GetGameInfo();


		/// <summary>
		/// Gets the system info.
		/// </summary>
		/// <returns>The system info.</returns>
		protected abstract string GetSystemInfo();
	}
}
