/*
 * Parses command-line arguments into named options and positional parameters, and builds help text
 * that describes them. Options are configured first, either through the Config methods or by the
 * default set the constructor can install, and are stored under lower-case tags so that lookups
 * ignore case. Process walks the arguments once, marking each option it finds and storing its
 * value, and afterwards checks dependencies between options; any problem throws ArgumentException.
 * Callers then read results through the indexer, which falls back to each option's default, and
 * through Parameters.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Desktop
{
    class Options
    {
        /// <summary>
        /// Keyed by the lower-cased tag. Each entry holds both the option's setup and its per-run
        /// results (Found, Value), so Process changes these entries.
        /// </summary>
        Dictionary<string, OptionState> options;
        List<string> parameters;

        bool paramsRequired;
        /// <summary>
        /// These three fields are read only by Help, to describe the positional parameters; a limit
        /// of -1 means no upper bound.
        /// </summary>
        int paramsCountLimit;
        string paramsDescription;

        public Options(bool useDefaultConfig)
        {
            options = new Dictionary<string, OptionState>();
            parameters = new List<string>();

            // Every option must start with "/"; any argument without it is a positional parameter.
            OptionPrefix = "/";
            if (useDefaultConfig)
            {
                ConfigParameters(false, -1, "The list of Files/Folders to upload");

                ConfigOptionWithArg("TN", false, typeof(string), null, "Template Name");
                ConfigOptionWithArg("TI", false, typeof(int), 0, "Template ID (Template Name takes precedence)");
                ConfigOptionWithArg("Acct", false, typeof(string), null, "Uploads are directed to the specified account");
                // Auto depends on any one of four other options: Process throws if /Auto appears
                // without at least one of them.
                ConfigOption("Auto", false, "Upload starts automatically, /TN or /TI or /Acct or /DefaultAcct required", new string[] { "TN", "TI", "Acct", "DefaultAcct" });
                ConfigOption("DefaultAcct", false, "Uploads are directed to the default account", null);
            }
        }

        public string Help()
        {
            StringBuilder help = new StringBuilder();
            help.AppendLine("<app> {Options...} Files...");

            // Compute params string
            string paramsStr = String.Format("{0}{1}{2}", paramsRequired ? "1" : "0", paramsCountLimit == -1 ? " or more" : " to", paramsCountLimit == -1 ? "" : paramsCountLimit.ToString());
            // Example: required false and limit -1 give "0 or more". The name is left-aligned in a
            // 20-character column.
            help.AppendFormat("    {0,-20}: {1}, {2}", "Files", paramsStr, paramsDescription);
            help.AppendLine();

            // Step through options
            string tag;
            foreach (OptionState o in options.Values)
            {
                // param/option description
                tag = String.Format("{0}{1}{2}", OptionPrefix, o.Tag, o.TakesAnArgument ? (o.ValueType == typeof(int) ? " <integer>" : " <string>") : "");
                // The tag is shown with its prefix and, for options that take an argument, a type
                // hint, for example "/TI <integer>".
                help.AppendFormat("    {0,-20}: ({1}) {2}", tag, o.Required ? "required" : "optional", o.Description);
                help.AppendLine();
            }
            return help.ToString();
        }

        public void Process(string[] args)
        {
            OptionState waitingForValue = null;
            // Step through args 
            foreach (string s in args)
            {
                // An option waiting for its value takes the next argument whatever it looks like,
                // so "/TN /Auto" makes "/Auto" the template name rather than an option.
                if (waitingForValue != null)
                {
                    // For a value type other than string or int, the argument is consumed but not
                    // stored.
                    if (waitingForValue.ValueType == typeof(string))
                    {
                        waitingForValue.Value = s;
                    }
                    else if (waitingForValue.ValueType == typeof(int))
                    {
                        // Try to parse it
                        int val;
                        // A non-numeric value for an int option throws, with the option's tag
                        // passed as the parameter name.
                        if (Int32.TryParse(s, out val))
                        {
                            waitingForValue.Value = val;
                        }
                        else
                        {
                            // Incorrect arg value for option missing value
                            throw new ArgumentException("Argument to a parameter was not an int", waitingForValue.Tag);
                        }
                    }
                    waitingForValue = null;
                }
                else if (s.StartsWith(OptionPrefix))
                {
                    string arg = s.Substring(OptionPrefix.Length);
                    OptionState o = Find(arg);
                    if (o == null)
                    {
                        // Unknown option
                        throw new ArgumentException("Unknown option", s);
                    }
                    // The duplicate check also ignores case, because Find lower-cases the tag, so
                    // "/tn a /TN b" throws.
                    if (o.Found)
                    {
                        // Option twice
                        throw new ArgumentException("Option appeared more than once", o.Tag);
                    }

                    o.Found = true;

                    // The bool check comes first, so a bool option consumes no argument even if it
                    // was registered as taking one.
                    if (o.ValueType == typeof(bool))
                    {
                        // Flag option on
                        o.Value = true;
                    }
                    else if (o.TakesAnArgument)
                    {
                        // Value option need to capture next arg
                        waitingForValue = o;
                    }
                }
                else
                {
                    // Anything else is a positional parameter, kept in command-line order.
                    parameters.Add(s);
                }
            }
            // An option that takes an argument, appearing last with nothing after it, ends up
            // here.
            if (waitingForValue != null)
            {
                // Missing argument to an option with arguments
                throw new ArgumentException("Option appeared without its required argument", waitingForValue.Tag);
            }

            // Check that the options each found option depends on are present
            foreach (OptionState o in options.Values)
            {
                // Dependencies are checked only after all arguments are read, so order does not
                // matter: "/Auto /TN x" and "/TN x /Auto" both pass. A tag in DependsOn that was
                // never configured counts as absent.
                if (o.DependsOn != null && o.Found)
                {
                    bool foundOne = false;
                    foreach (string dependsTag in o.DependsOn)
                    {
                        OptionState depends = Find(dependsTag);
                        if (depends != null && depends.Found)
                        {
                            foundOne = true;
                            break;
                        }
                    }
                    if (!foundOne)
                    {
                        // Option is dependent on but other options not present
                        throw new ArgumentException("An option required by another option is missing", o.Tag);
                    }
                }
            }
        }

        public object this[string tag]
        {
            get
            {
                // Unlike Find, this does not map an unknown tag to null; the Dictionary indexer
                // throws KeyNotFoundException.
                string key = tag.ToLowerInvariant();
                OptionState o = options[key];
                // An option missing from the command line returns its default, for example false
                // for a flag and 0 for /TI.
                if (o.Value == null)
                {
                    return o.DefaultValue;
                }
                return o.Value;
            }
            set
            {
                string key = tag.ToLowerInvariant();
                options[key].Value = value;
            }
        }

        public IList<string> Parameters
        {
            get
            {
                // The live list is returned, so callers see and can change the parsed parameters
                // directly.
                return parameters;
            }
        }

        public void ConfigParameters(bool required, int limit, string description)
        {
            paramsCountLimit = limit;
            paramsRequired = required;
            paramsDescription = description;
        }

        public void ConfigOptionWithArg(string tag, bool required, Type valueType, object defaultValue, string description)
        {
            _ConfigOption(tag, required, true, valueType, defaultValue, description, null);
        }

        public void ConfigOptionWithArg(string tag, bool required, Type valueType, object defaultValue, string description, string[] dependsOn)
        {
            _ConfigOption(tag, required, true, valueType, defaultValue, description, dependsOn);
        }

        public void ConfigOption(string tag, bool required, string description)
        {
            // Flag options are always bool, with false as their default.
            _ConfigOption(tag, required, false, typeof(bool), false, description, null);
        }

        public void ConfigOption(string tag, bool required, string description, string[] dependsOn)
        {
            _ConfigOption(tag, required, false, typeof(bool), false, description, dependsOn);
        }

        private string OptionPrefix
        {
            get;
            set;
        }

        private void _ConfigOption(string tag, bool required, bool takesArgument, Type valueType, object defaultValue, string description, string[] dependsOn)
        {
            string key = tag.ToLowerInvariant();
            OptionState o = new OptionState();
            o.Tag = tag;
            o.Required = required;
            o.TakesAnArgument = takesArgument;
            o.ValueType = valueType;
            o.DefaultValue = defaultValue;
            o.Description = description;
            o.Found = false;
            o.DependsOn = dependsOn;

            // Value stays null until Process or the indexer assigns one; the getter relies on this
            // to fall back to DefaultValue.
            o.Value = null;

            // Defaults for bool and int options are replaced here by false and 0, so any other
            // default passed for those types is ignored.
            if (o.ValueType == typeof(bool))
            {
                o.DefaultValue = false;
            }

            if (o.ValueType == typeof(int))
            {
                o.DefaultValue = 0;
            }

            // Configuring the same tag again, in any case, replaces the earlier entry, including
            // its Found state.
            options[key] = o;
        }

        private OptionState Find(string tag)
        {
            string key = tag.ToLowerInvariant();
            // Returns null for an unknown tag; Process turns that into an "Unknown option" error.
            if (!options.ContainsKey(key))
            {
                return null;
            }
            return options[key];
        }

        /// <summary>
        /// Process does not reset Found or clear the parameter list, so a second Process call on
        /// the same instance treats options from the first call as duplicates.
        /// </summary>
        class OptionState
        {
            public string Tag { get; set; }
            public bool Required { get; set; }
            public bool Found { get; set; }
            public bool TakesAnArgument { get; set; }
            public Type ValueType { get; set; }
            public object Value { get; set; }
            public object DefaultValue { get; set; }
            public string Description { get; set; }
            public string[] DependsOn { get; set; }
        }
    }
}
