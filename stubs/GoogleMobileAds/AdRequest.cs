// Stand-in for the mobile-ads plugin's AdRequest and its Builder: the keywords of an ad request.
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public List<string> Keywords { get; private set; }
		public bool? TagForChildDirectedTreatment { get; private set; }

		public class Builder
		{
			private List<string> keywords = new List<string>();
			private bool? childDirected;

			public Builder AddKeyword(string keyword)
			{
				keywords.Add(keyword);
				return this;
			}

			public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment)
			{
				childDirected = tagForChildDirectedTreatment;
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest { Keywords = new List<string>(keywords), TagForChildDirectedTreatment = childDirected };
			}
		}

		/// <summary>The line the ad stand-ins print about a request.</summary>
		internal string Describe()
		{
			return "keywords: " + string.Join(",", Keywords) + (TagForChildDirectedTreatment == true ? ", child-directed" : "");
		}
	}
}
