/*
 * Carries member-search parameters, namely a search key, paging values, sort direction and caller
 * details, plus a wrapper whose single property holds one SearchMemberInput.
 */
using System.Web;
using Newtonsoft.Json;
using System.Net.Http.Headers;

namespace RenraRix.Common
{
	public class SearchMemberInput
	{
		public string SearchKey { get; set; }

		public int PageNumber { get; set; }

		public int PageSize { get; set; }

		public string RavenId { get; set; }

		public string Username { get; set; }

		public bool AscOrder { get; set; }

		public bool IsAdministrator { get; set; }
	}

	public class SearchMemberInputObj{
		public SearchMemberInput SearchMemberInput { get; set; }
	}
}
