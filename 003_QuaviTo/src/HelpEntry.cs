/*
 * Turns command help text into parameter descriptions. ParseHelpText splits the config.HelpText() text
 * into parts on a separator, optionally cutting off an appendix between two markers, and makes one
 * HelpEntry per part that starts with the entry marker. ParseOutput fills each entry with kind,
 * bounds, date or number format, label, and the option or flag lines that follow, reading them
 * from config.Notes(). Entries go into config.items; problems set HasError and are passed to
 * config.AppendError while parsing goes on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

public sealed class HelpEntry
{
	#region Variablen

	private string _declaration;
	private string _label;
	private int _minimum;
	private int _maximum;
	private bool _isRange;
	private int _maxLength;
	private string _remainder;
	private bool _isOptional;
	private string _source;
	private bool _isFirstOfGroup;
	private string _format;
	private string _dateFormat;
	private bool _isSigned;
	private ParameterType _kind;
	private string _value;
	private bool _hasError;
	/// <summary>
	/// Option key and text pairs, filled from the option lines that follow the declaration.
	/// </summary>
	public List<Pair<string, string>> Options = new List<Pair<string, string>>();
	public List<FlagDefinition> FlagEntries = new List<FlagDefinition>();
	#endregion

	#region Konstruktor
	/// <summary>
	/// Label, Source and Value start empty rather than null, so HasLabel is false until a label is
	/// parsed.
	/// </summary>
	public HelpEntry()
	{
		var empty = string.Empty;
		Label(empty);

		var source = empty;
		Source(source);

		Value(source);
	}
	#endregion

	#region Get/Set Modifiers

	public string Declaration()
	{
		return _declaration;
	}
	public void Declaration(string value)
	{
		this._declaration = value;
	}

	public string Label()
	{
		return _label;
	}
	public void Label(string value)
	{
		_label = value;
	}

	public bool HasLabel()
	{
		return Label() != null && Label().Length > 0;
	}

	public int Minimum()
	{
		return this._minimum;
	}
	public void Minimum(int value)
	{
		this._minimum = value;
	}

	public int Maximum()
	{
		return this._maximum;
	}
	public void Maximum(int value)
	{
		this._maximum = value;
	}

	public bool IsRange()
	{
		return this._isRange;
	}
	public void IsRange(bool value)
	{
		this._isRange = value;
	}

	public int MaxLength()
	{
		return this._maxLength;
	}
	public void MaxLength(int value)
	{
		this._maxLength = value;
	}

	public string Remainder()
	{
		return this._remainder;
	}
	public void Remainder(string value)
	{
		this._remainder = value;
	}

	public bool IsOptional()
	{
		return this._isOptional;
	}
	public void IsOptional(bool value)
	{
		this._isOptional = value;
	}

	public string Source()
	{
		return this._source;
	}
	public void Source(string value)
	{
		this._source = value;
	}

	public bool IsFirstOfGroup()
	{
		return this._isFirstOfGroup;
	}
	public void IsFirstOfGroup(bool value)
	{
		this._isFirstOfGroup = value;
	}

	public string Format()
	{
		return this._format;
	}
	public void Format(string value)
	{
		this._format = value;
	}

	public string DateFormat()
	{
		return this._dateFormat;
	}
	public void DateFormat(string value)
	{
		this._dateFormat = value;
	}

	public bool IsSigned()
	{
		return this._isSigned;
	}
	public void IsSigned(bool value)
	{
		this._isSigned = value;
	}

	public ParameterType Kind()
	{
		return this._kind;
	}
	public void Kind(ParameterType value)
	{
		this._kind = value;
	}

	public string Value()
	{
		return this._value;
	}
	public void Value(string value)
	{
		this._value = value;
	}

	public bool HasError()
	{
		return this._hasError;
	}
	public void HasError(bool value)
	{
		this._hasError = value;
	}
	#endregion

	#region Methoden
	/// <summary>
	/// A bracketed choice returns early; otherwise kind and bounds come from the quoted or hashed
	/// part, and then description, label and option or flag lines are read. Any exception ends in
	/// the catch.
	/// </summary>
	private void ParseOutput(string output, CommandContext config)
	{
		Declaration(output);
		Kind(ParameterType.Text);
		Maximum(10);
		Minimum(10);
		try
		{
			string pattern = @"\(.+?\)";
			// Each parenthesised group becomes a single pipe, matched lazily, so "Mode (A) (B)"
			// becomes "Mode | |".
			string output2 = Regex.Replace(output, pattern, "|");
			if (output2.IndexOfAny(new char[]
			{
				'[',
				'\'',
				'\"'
			}) < 0)
			{
				CollectionHelpers.LogError("Square brackets as well as single and double quotation marks are no longer allowed in the display instructions. Text from a data frame must no longer be output as 'ASCII:...'");
			}
			// A pipe means a fixed choice: Declaration and Value are cut out around the pipes,
			// both bounds equal the value length, and the rest of the parsing is skipped.
			if (output2.Contains("|"))
			{
				Declaration(CollectionHelpers.Between(output2, null, "\"").Trim().Replace("|", string.Empty));
				Value(CollectionHelpers.Between(output2, "|", "|"));
				int length;
				Maximum(length = Value().Length);
				Minimum(length);
				Kind(ParameterType.OptionHardcoded);
				return;
			}
			if (output2.Contains("\""))
			{
				Declaration(CollectionHelpers.Between(output2, null, "\"").Trim());
				output2 = CollectionHelpers.Between(output2, "\"", "\"");
				// Without a semicolon the quoted text is a length; a declaration starting with
				// "flags" in any case makes the kind Flags instead of Text.
				if (!output2.Contains(";"))
				{
					Kind(ParameterType.Text);
					if (this.Declaration().ToLowerInvariant().StartsWith("flags"))
					{
						Kind(ParameterType.Flags);
					}
					output2 = output2.ToLower().Trim();
					if (output2.Contains("bit") || output2.Contains("binär"))
					{
						int bits;
						Minimum(bits = 64);
						Maximum(bits);
						IsRange(true);
						if (output2.Contains(ResourceStrings.bgf(-408493013)))
						{
							// Takes the number after the first hyphen, so "bits 1-16" gives a
							// MaxLength of 16.
							MaxLength(int.Parse(output2.Split(new char[]
							{
								'-'
							})[1].Trim()));
						}
					}
					else
					{
						int length;
						// A plain length such as "8" sets both bounds to 8; non-numeric text
						// throws and ends in the catch.
						Minimum(length = int.Parse(output2.Trim()));
						Maximum(length);
					}
				}
				else
				{
					Kind(ParameterType.Decimal);
					// With a semicolon the first number is the maximum and the second the minimum:
					// "10;2" gives 10 and 2. Empty pieces are dropped, and fewer than two numbers
					// throws.
					string[] bounds = output2.Split(new string[]
					{
						";"
					}, StringSplitOptions.RemoveEmptyEntries);
					Maximum(int.Parse(bounds[0]));
					Minimum(int.Parse(bounds[1]));
				}
			}
			else if (output2.Contains("#"))
			{
				Kind(ParameterType.DateTime);
				Declaration(CollectionHelpers.Between(output2, null, "#").Trim());
				DateFormat(CollectionHelpers.Between(output2, "#", "#"));
				// Letters are mapped to .NET format case; with a day or year part every m becomes M
				// last, so month and minute both read M until the loop below, and a time of day
				// alone keeps its m as minutes.
				DateFormat(DateFormat().Replace('D', 'd'));
				DateFormat(DateFormat().Replace('Y', 'y'));
				DateFormat(DateFormat().Replace('h', 'H'));
				DateFormat(DateFormat().Replace('S', 's'));
				if (DateFormat().IndexOfAny(new char[] { 'd', 'y' }) >= 0)
					DateFormat(DateFormat().Replace('m', 'M'));
				char[] formatChars = DateFormat().ToCharArray();
				// Every M after the second turns back into minutes: "DD.MM.YYYY hh:mm" becomes
				// "dd.MM.yyyy HH:MM" and then "dd.MM.yyyy HH:mm".
				if (new string(formatChars).Count(new Func<char, bool>(IsCapitalM)) > 2)
				{
					int count = 0;
					for (int i = 0; i < formatChars.Length; i++)
					{
						if (formatChars[i] == 'M')
						{
							count++;
							if (count > 2)
							{
								formatChars[i] = 'm';
							}
						}
					}
					DateFormat(new string(formatChars));
				}
				IsSigned(!DateFormat().Contains("SSSS"));
				if (IsSigned())
				{
					DateFormat().Replace("hh", "HH");
				}
			}
			string remainingText = config.Notes();
			// Remainder starts with the description line found after Declaration in the
			// config.Notes() text; remainingText is passed by reference, and rest below scans its own
			// copy.
			Remainder(CollectionHelpers.Between(ref remainingText, ResourceStrings.bgf(-408493051) + Declaration(), ResourceStrings.bgf(-408493051), true, true));
			string previousRemainder = Remainder();
			string rest = remainingText;
			// Up to 40 further lines are appended. The loop stops at an empty line, a stop word, a
			// capitalised word of over two letters found in config.HelpText(), a three-character word
			// not starting with a letter, or a long line already ending the remainder.
			for (int j = 0; j < 40; j++)
			{
				string line = CollectionHelpers.Between(ref rest, string.Empty, ResourceStrings.bgf(-408493051), true, true);
				if (string.IsNullOrEmpty(line))
				{
					break;
				}
				string word = CollectionHelpers.Between(line, null, ResourceStrings.bgf(-408489140)).Trim();
				bool stop = word.ToLower().StartsWith(ResourceStrings.bgf(-408493043));
				if (stop || (word.Trim().Length > 2 && char.IsUpper(word[0]) && config.HelpText().Contains(word)) || (word.Length == 3 && !char.IsLetter(word[0])) || (line.Length > 10 && Remainder().EndsWith(line)))
				{
					break;
				}
				Remainder(Remainder() + line);
			}
			Remainder(Remainder().Trim());
			// Only the first description line decides these checks; an empty one marks the error,
			// but parsing continues.
			if (string.IsNullOrEmpty(previousRemainder))
			{
				HasError(true);
				config.AppendError(ResourceStrings.bgf(-408492805) + Declaration(), ResourceStrings.bgf(-408492847));
			}
			if (!string.IsNullOrEmpty(previousRemainder))
			{
				if (previousRemainder.Contains(ResourceStrings.bgf(-408492853)) || previousRemainder.Contains(ResourceStrings.bgf(-408492876)))
				{
					Kind(ParameterType.Decimal_plus_80h);
					Minimum(2);
				}
				else if (previousRemainder.Contains(ResourceStrings.bgf(-408492896)) && !previousRemainder.Contains(ResourceStrings.bgf(-408492888)))
				{
					Kind(ParameterType.Decimal_with_format);
					// The number format keeps its marker and turns each '#' into '0', so "##.#"
					// becomes "00.0".
					Format((ResourceStrings.bgf(-408492896) + CollectionHelpers.Between(previousRemainder, ResourceStrings.bgf(-408492896), ResourceStrings.bgf(-408493051))).Replace('#', '0').Trim());
				}
			}
			if (!string.IsNullOrEmpty(Remainder()))
			{
				// With a label the remainder keeps the text after the label's closing marker;
				// without one it keeps the text after Declaration.
				Label(CollectionHelpers.Between(Remainder(), ResourceStrings.bgf(-408488973), ResourceStrings.bgf(-408488989)));
				if (HasLabel())
				{
					Remainder(CollectionHelpers.Between(Remainder(), ResourceStrings.bgf(-408488989), null));
				}
				else
				{
					Remainder(CollectionHelpers.Between(Remainder(), this.Declaration(), null));
				}
			}
			if (Kind() == ParameterType.Flags)
			{
				// Consumes consecutive flag lines from remainingText; each gives a bit number
				// before the separator and a text after it.
				Value(ResourceStrings.bgf(-408492910));
				while (true)
				{
					remainingText = remainingText.TrimStart(new char[0]);
					if (!remainingText.StartsWith(ResourceStrings.bgf(-408492902)))
					{
						break;
					}
					string flagText = CollectionHelpers.Between(ref remainingText, ResourceStrings.bgf(-408492922), ResourceStrings.bgf(-408493051), false, true);
					CollectionHelpers.Find(flagText, ResourceStrings.bgf(-408491147), 0, 2);
					string[] flagParts = new string[]
					{
						CollectionHelpers.Between(flagText, null, ResourceStrings.bgf(-408491147)),
						CollectionHelpers.Between(flagText, ResourceStrings.bgf(-408491147), ResourceStrings.bgf(-408493051))
					};
					int bit = int.Parse(flagParts[0].Trim());
					flagParts[1] = flagParts[1].Trim();
					// A single digit is stored as a number with SetNumeric(true); any other text is
					// stored as a description with number 0. A non-numeric bit number throws into
					// the catch.
					if (flagParts[1].Length == 1 && char.IsDigit(flagParts[1][0]))
					{
						List<FlagDefinition> flagEntries = FlagEntries;
						FlagDefinition item = new FlagDefinition(bit, int.Parse(flagParts[1]), string.Empty);
						item.SetNumeric(true);
						flagEntries.Add(item);
					}
					else
					{
						FlagEntries.Add(new FlagDefinition(bit, 0, flagParts[1].Trim()));
					}
				}
			}
			else
			{
				while (true)
				{
					// Each option line switches the kind to Option and splits on hyphens into key
					// and text; a line without a hyphen has no second part and throws.
					remainingText = remainingText.TrimStart(new char[0]);
					if (!remainingText.StartsWith(ResourceStrings.bgf(-408493013)))
					{
						break;
					}
					string optionText = CollectionHelpers.Between(ref remainingText, ResourceStrings.bgf(-408493013), ResourceStrings.bgf(-408493051), false, true);
					Kind(ParameterType.Option);
					string[] optionParts = optionText.Split(new char[]
					{
						'-'
					});
					// Three parts mean an extra hyphen; when the pattern check matches, the third
					// part becomes the text under the option marker as key, otherwise a warning
					// goes to config.AppendError.
					if (optionParts.Length == 3)
					{
						if (Regex.Replace(optionText, ResourceStrings.bgf(-408491139), "|").Contains(ResourceStrings.bgf(-408491184)))
						{
							optionParts[0] = ResourceStrings.bgf(-408493013);
							optionParts[1] = optionParts[2];
						}
						else
						{
							config.AppendError(ResourceStrings.bgf(-408491174) + optionText, ResourceStrings.bgf(-408491194));
						}
					}
					optionParts[0] = Regex.Replace(optionParts[0], ResourceStrings.bgf(-408491219), string.Empty);
					Options.Add(Pairs.Create<string, string>(optionParts[0], optionParts[1].Trim()));
					if (Regex.IsMatch(optionParts[1], ResourceStrings.bgf(-408491262)))
					{
						config.AppendError(ResourceStrings.bgf(-408491174) + optionText, ResourceStrings.bgf(-408491039));
					}
				}
			}
		}
		catch (Exception ex)
		{
			HasError(true);
			config.AppendError(ResourceStrings.bgf(-408491072) + Declaration(), ex.Message);
			int length;
			Minimum(length = 6);
			Maximum(length);
		}
	}
	/// <summary>
	/// Appendix parsing runs after the main parts, so appendix entries follow them in config.items.
	/// </summary>
	internal static void ParseHelpText(CommandContext config)
	{
		string appendix = null;
		string body = null;
		// Both appendix markers must occur after position 0; the body is then the text before the
		// opening marker.
		bool hasAppendix = config.HelpText().IndexOf(ResourceStrings.bgf(-408489759)) > 0 && config.HelpText().IndexOf(ResourceStrings.bgf(-408491088)) > 0;
		if (hasAppendix)
		{
			appendix = CollectionHelpers.Between(config.HelpText(), ResourceStrings.bgf(-408489759), ResourceStrings.bgf(-408491088), true);
			body = CollectionHelpers.Between(config.HelpText(), null, ResourceStrings.bgf(-408489759) + appendix);
		}
		else
		{
			body = config.HelpText();
		}
		string marker = null;
		bool separatorInserted = false;
		// If the body starts with one of two markers and the head lacks a certain token, a
		// separator goes right after the marker, making it a part of its own that gets
		// IsFirstOfGroup.
		if (body.TrimStart(new char[0]).StartsWith(ResourceStrings.bgf(-408491080)))
		{
			marker = ResourceStrings.bgf(-408491080);
		}
		if (body.TrimStart(new char[0]).StartsWith(ResourceStrings.bgf(-408491096)))
		{
			marker = ResourceStrings.bgf(-408491096);
		}
		if (marker != null)
		{
			string head = CollectionHelpers.Between(body, marker, ResourceStrings.bgf(-408491106));
			if (!head.Contains(ResourceStrings.bgf(-408489448)))
			{
				body = body.Insert(body.IndexOf(marker) + marker.Length, ResourceStrings.bgf(-408491130));
				separatorInserted = true;
			}
		}
		string[] parts = body.Split(new string[]
		{
			ResourceStrings.bgf(-408491130)
		}, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < parts.Length; i++)
		{
			HelpEntry entry = new HelpEntry();
			string part = parts[i].Trim();
			// Parts that are empty or lack the entry marker are skipped; every parsed part is
			// optional.
			if (part.Length != 0 && part.StartsWith(ResourceStrings.bgf(-408491408)))
			{
				if (separatorInserted && part == marker && i == 0)
				{
					entry.IsFirstOfGroup(true);
				}
				entry.IsOptional(true);
				// Two or more '<' in one part produce a warning, except for the first-of-group
				// part and when config.Kind() returns 70 or 77.
				if (!entry.IsFirstOfGroup() && part.Count(new Func<char, bool>(BeginsWithOpeningBracketLt)) >= 2 && part.Count(new Func<char, bool>(IsLessThanSign)) >= 2 && config.Kind() != 70 && config.Kind() != 77)
				{
					config.AppendError(ResourceStrings.bgf(-408492805) + part, ResourceStrings.bgf(-408491400));
				}
				// More than two angle brackets only lose the outer ones; otherwise a pattern
				// removes them.
				if (part.Count(new Func<char, bool>(ContainsAngleBracket)) > 2)
				{
					part = part.Trim().TrimEnd(new char[]
					{
						'>'
					}).TrimStart(new char[]
					{
						'<'
					});
				}
				else
				{
					part = Regex.Replace(part, ResourceStrings.bgf(-408491452), string.Empty);
				}
				entry.ParseOutput(part, config);
				config.items.Add(entry);
			}
		}
		if (!hasAppendix)
		{
			return;
		}
		while (true)
		{
			// Appendix text alternates label and description between the same markers; each one
			// found is cut off the front, and an empty match ends the loop.
			string label = CollectionHelpers.Between(appendix, ResourceStrings.bgf(-408491408), ResourceStrings.bgf(-408491106));
			if (label == string.Empty)
			{
				return;
			}
			appendix = CollectionHelpers.Between(appendix, label, null);
			string description = CollectionHelpers.Between(appendix, ResourceStrings.bgf(-408491408), ResourceStrings.bgf(-408491106));
			if (description == string.Empty)
			{
				return;
			}
			appendix = CollectionHelpers.Between(appendix, description, null);
			label = label.Replace("|", string.Empty);
			HelpEntry appendixEntry = new HelpEntry();
			// Appendix entries are required and carry their pipe-free label in Source, set after
			// parsing.
			appendixEntry.IsOptional(false);
			appendixEntry.ParseOutput(description, config);
			appendixEntry.Source(label);
			config.items.Add(appendixEntry);
		}
	}

	private static bool IsCapitalM(char c)
	{
		return c == 'M';
	}
	private static bool BeginsWithOpeningBracketLt(char c)
	{
		return c == '<';
	}
	private static bool IsLessThanSign(char c)
	{
		return c == '<';
	}
	
	private static bool ContainsAngleBracket(char c)
	{
		return c == '<' || c == '>';
	}
	#endregion
}
