/*
 * Groups one or more servers under a name. The country code comes from the first server. Alias
 * names are computed once at construction from a fixed lookup of country-code aliases, plus at
 * most one variant of the name with "Saint" and "St." swapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Entities
{
    public class ServerAggregate
    {
        private const string SaintShorthand = "St.";
        private const string SaintLonghand = "Saint";
        private readonly string _name;
        private readonly IReadOnlyCollection<Server> _servers;
        public string Id => _name;
        public string Name => _name;
        public IEnumerable<string> AliasNames { get; }
        internal IReadOnlyCollection<Server> Servers => _servers;
        /// <summary>
        /// First() cannot fail, because the constructor rejects an empty sequence; only the first
        /// server's code is consulted.
        /// </summary>
        public string CountryCode => _servers.First().CountryCode;

        private static readonly Regex SaintRegex = new Regex("Saint\\b", RegexOptions.Compiled);
        /// <summary>
        /// Looking up a missing key in an ILookup returns an empty sequence, so unlisted codes add
        /// no alias, while "ch" adds two. Keys are matched case-sensitively, so the codes must be
        /// lower case.
        /// </summary>
        private static readonly ILookup<string, string> CountryCodeAliases = new[]
        {
            new { Cc = "gb", Alias = "United Kingdom" },
            new { Cc = "us", Alias = "United States of America" },
            new { Cc = "de", Alias = "Deutschland" },
            new { Cc = "ch", Alias = "Suisse" },
            new { Cc = "ch", Alias = "Schweizerische" },
        }.ToLookup(x => x.Cc, x => x.Alias);

        public ServerAggregate(string name, IEnumerable<Server> servers)
        {
            if (name == null) { throw Error.ArgumentNull(nameof(name)); }
            if (servers == null) { throw Error.ArgumentNull(nameof(servers)); }
            if (!servers.Any()) { throw Error.Argument($"\"{nameof(servers)}\" sequence should contain at least one element."); }

            _name = name;
            _servers = servers.ToReadOnly();
            // This must follow the assignment of _servers, because generating the aliases reads
            // CountryCode from the first server.
            AliasNames = AliasNamesGenerate().ToReadOnly();
        }

        public override string ToString()
        {
            return Id;
        }

        private IEnumerable<string> AliasNamesGenerate()
        {
            foreach (var alias in CountryCodeAliases[CountryCode])
            {
                yield return alias;
            }

            // generate regular verses shorthand 'Saint' aliases
            if (Name.Contains(SaintShorthand))
            {
                // Every "St." is replaced, so "St. Petersburg" becomes "Saint Petersburg".
                yield return Name.Replace(SaintShorthand, SaintLonghand);
            }
            else if (SaintRegex.IsMatch(Name))
            {
                // The trailing word boundary means "Saint Louis" becomes "St. Louis", while
                // "Saints" is left alone. This branch runs only when the name has no "St.".
                yield return SaintRegex.Replace(Name, SaintShorthand);
            }
        }
    }
}
