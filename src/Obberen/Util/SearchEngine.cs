/*
 * Opens a web search. Search picks the URL template for the chosen SearchType, percent-escapes the
 * query into the template's {0} placeholder, and passes the resulting URL to Process.Start, which
 * opens it with the system's handler for such URLs.
 */
using System.Collections.Generic;
using System.Linq;
using Obberen;

namespace Obberen.Util
{
	public enum SearchType { eBay, Facebook, Google, GoogleImages, GoogleMaps, IMDB, LinkedIn, Reddit, Twitter, Wikipedia, Yelp, YouTube }

	public static class SearchEngine
	{
		/// <summary>
		/// Each template has one {0} placeholder for the escaped query. In the Wikipedia and maps
		/// templates the query becomes part of the path rather than a query-string value.
		/// </summary>
		private const string wikipediaSearch = "https://en.wikipedia.org/wiki/{0}";
		private const string facebookSearch = "https://www.facebook.com/search/results/?q={0}";
		private const string imdbSearch = "http://www.imdb.com/find?ref_=nv_sr_fn&q={0}&s=all";
		private const string youtubeSearch = "https://www.youtube.com/results?search_query={0}";
		private const string linkedInSearch = "https://www.linkedin.com/vsearch/p?type=people&keywords={0}&search=Search";
        private const string yelpSearch = "http://www.yelp.com/search?find_desc={0}";
        private const string twitterSearch = "https://twitter.com/search?q={0}&src=typd";
		private const string eBaySearch = "http://www.ebay.com/sch/i.html?_nkw={0}";
		private const string googleSearch = "http://www.google.com/search?q={0}";
        private const string googleMapsSearch = "https://www.google.com/maps/place/{0}";
        private const string googleImagesSearch = "https://www.google.com/search?q={0}&source=lnms&tbm=isch&sa=X&ved=0CAcQ_AUoAWoVChMI7968-Z_bxgIVQRGSCh1rtQII";
        private const string redditSearch = "https://www.reddit.com/search?q={0}";

		/// <summary>
		/// Callers pass the query unencoded because escaping happens here.
		/// </summary>
		public static void Search(SearchType type, string query)
		{
			string url = null;
			// Each of the twelve enum members maps to exactly one template constant.
			switch (type)
			{
				case SearchType.eBay:
					url = eBaySearch;
					break;
				case SearchType.Facebook:
					url = facebookSearch;
					break;
				case SearchType.Google:
					url = googleSearch;
					break;
                case SearchType.GoogleImages:
                    url = googleImagesSearch;
                    break;
                case SearchType.GoogleMaps:
                    url = googleMapsSearch;
                    break;
				case SearchType.IMDB:
					url = imdbSearch;
					break;
				case SearchType.LinkedIn:
					url = linkedInSearch;
					break;
                case SearchType.Reddit:
                    url = redditSearch;
                    break;
                case SearchType.Twitter:
                    url = twitterSearch;
						break;
				case SearchType.Wikipedia:
					url = wikipediaSearch;
					break;
                case SearchType.Yelp:
					url = yelpSearch;
                    break;
                case SearchType.YouTube:
					url = youtubeSearch;
					break;
			}
			// EscapeDataString escapes spaces and reserved characters, so "new york & co" becomes
			// "new%20york%20%26%20co" before it is substituted.
			url = string.Format(url, System.Uri.EscapeDataString(query));
			System.Diagnostics.Process.Start(url);
		}
        public static string GetTextVariant(HotKey hk)
        {
            List<string> strs = new List<string>();
            return string.Join(" | ", strs.ToArray());
        }
	}

	

}
