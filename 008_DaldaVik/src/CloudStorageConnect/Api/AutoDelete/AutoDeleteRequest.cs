/*
 * Request carrying a list of Talsaro home paths plus the inherited storage settings.
 */
using Talsaro.App.Common;
using System.Collections.Generic;

namespace Talsaro.App.DaldaVik
{
    public class AutoDeleteRequest : AzureRequestBase
    {
        public List<string> TalsaroHomes { get; set; } = new List<string>();
    }
}
