using System.Collections.Generic;
using MidaVel.Plugin.LitJson;
using UnityEngine;

namespace MidaVel.Plugin.Location
{
	public class CountryDetails
	{
		public string country;
		public string phoneCode;
	}

	/// <summary>
	/// The countries a profile can name, each with its phone code, read once from the
	/// CountriesDetails data file.
	/// </summary>
	public class LocationService
	{
		private const string FILE_NAME = "CountriesDetails";

		private static LocationService instance;

		public static LocationService Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LocationService();
				}
				return instance;
			}
		}

		public List<CountryDetails> CountriesDetails { get; private set; }

		private LocationService()
		{
			CountriesDetails = JsonMapper.ToObject<List<CountryDetails>>(Resources.Load<TextAsset>(FILE_NAME).text);
		}
	}
}
