/*
 * Turns a protocol PDF into parsed command data in stages that share the instance fields.
 * ExtractPdfText fills PdfText, TrimToContent cuts and normalises it into CleanedText, and
 * ParseEntries splits CleanedText into Section and CommandContext objects, passing each command to
 * HelpEntry and FieldDefinition for its parameters. The calls must run in that order.
 * NormalizeText and ExtractAllowedChars build side outputs from PdfText and CleanedText. Each
 * stage writes its intermediate text to a file, and the static LastSourcePath left by extraction
 * is what ReadSerialNumber parses later.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.parser;

/// <summary>
/// Contains code that reads text from documents and cleans it up of garbage
/// </summary>
public sealed class PdfTextParser
{
	/// <summary>
	/// Raw text of every page, appended page by page. It is never reset, so a second ExtractPdfText
	/// call on the same instance yields both documents run together.
	/// </summary>
	public String PdfText = string.Empty;
	public String CleanedText = string.Empty;
	public String FormattedText = string.Empty;
	public PdfTextParser() { }

	/// <summary>
	/// Set by ExtractPdfText and shared across instances. ReadSerialNumber reads LastSourcePath, so
	/// extraction has to come first.
	/// </summary>
	public static String LastExtractedText = string.Empty;
	public static String LastSourcePath = string.Empty;

	public string ExtractPdfText(string filePath)
	{
		PdfReader reader = null;
		reader = new PdfReader(filePath);
		try
		{
			for (int page = 1; page <= reader.NumberOfPages; page++)
			{
				// Pages are 1-based in PdfReader, so the loop runs from 1 through NumberOfPages
				// inclusive.
				PdfText += PdfTextExtractor.GetTextFromPage(reader, page, new SimpleTextExtractionStrategy());
			}
		}
		finally
		{
			reader.Close();
		}
		// Saves a copy of the raw text for inspection. WriteToFile swallows any I/O failure, so
		// extraction never fails because of it.
		WriteToFile(PdfText, ResourceStrings.Get(-408518537));

		LastExtractedText = PdfText;
		LastSourcePath = filePath;
		return PdfText;
	}

	public Encoding DetectEncoding(FileInfo info)
	{
		// All checks below compare against the upper-cased file name.
		var fileName = info.Name.ToUpper();
		// Side effect: resets DeviceConnection.NumLines to 2 on every call and raises it to 12
		// only when the name contains the first marker. This runs before any encoding check and
		// regardless of the code page chosen.
		DeviceConnection.NumLines = 2;
		try
		{
			if (fileName.Contains(ResourceStrings.Get(-408518555)))
			{
				DeviceConnection.NumLines = 12;
			}
		}
		catch
		{
		}
		// Checks run in order and the first marker found in the name wins, so a name containing
		// two markers gets the code page of the earlier check. Each branch returns a Windows code
		// page through Encoding.GetEncoding.
		if (fileName.Contains(ResourceStrings.Get(-408518573)) || fileName.Contains(ResourceStrings.Get(-408518564)) ||
			fileName.Contains(ResourceStrings.Get(-408518579)) || fileName.Contains(ResourceStrings.Get(-408518602)) ||
			fileName.Contains(ResourceStrings.Get(-408518621)))
		{
			return Encoding.GetEncoding(1251);
		}
		if (fileName.Contains(ResourceStrings.Get(-408518612)))
		{
			return Encoding.GetEncoding(1254);
		}
		if (fileName.Contains(ResourceStrings.Get(-408518631)))
		{
			return Encoding.GetEncoding(1252);
		}
		if (fileName.Contains(ResourceStrings.Get(-408518654)))
		{
			return Encoding.GetEncoding(1253);
		}
		if (fileName.Contains(ResourceStrings.Get(-408518641)))
		{
			return Encoding.GetEncoding(1250);
		}
		if (fileName.Contains(ResourceStrings.Get(-408518408)))
		{
			return Encoding.GetEncoding(1257);
		}
		if (fileName.Contains(ResourceStrings.Get(-408518427)))
		{
			return Encoding.GetEncoding(1250);
		}
		if (fileName.Contains(ResourceStrings.Get(-408518418)))
		{
			return new FallbackEncoding();
		}
		if (fileName.Contains(ResourceStrings.Get(-408518437)))
		{
			return Encoding.GetEncoding(1252);
		}
		if (fileName.Contains(ResourceStrings.Get(-408518460)))
		{
			return Encoding.GetEncoding(1252);
		}
		if (fileName.Contains(ResourceStrings.Get(-408518479)))
		{
			return Encoding.GetEncoding(1252);
		}
		if (fileName.Contains(ResourceStrings.Get(-408518470)))
		{
			return Encoding.GetEncoding(1252);
		}
		if (fileName.Contains(ResourceStrings.Get(-408518489)))
		{
			return Encoding.GetEncoding(1252);
		}
		if (fileName.Contains(ResourceStrings.Get(-408518512)))
		{
			return Encoding.GetEncoding(1252);
		}
		if (fileName.Contains(ResourceStrings.Get(-408518499)))
		{
			return Encoding.GetEncoding(1252);
		}
		if (fileName.Contains(ResourceStrings.Get(-408518522)))
		{
			return Encoding.GetEncoding(1252);
		}
		if (fileName.Contains(ResourceStrings.Get(-408516749)))
		{
			return Encoding.GetEncoding(1252);
		}
		// No marker matched: a tooltip is shown (errors from it ignored) and code page 1252 is the
		// default.
		try
		{
			ToolTipHelper.ShowToolTip(ResourceStrings.Get(-408516740));
		}
		catch {}
		return Encoding.GetEncoding(1252);
	}

	public string ExtractAllowedChars()
	{
		var results = new List<char>();
		if (CleanedText != null)
		{
			var t = string.Empty;
			// Removes the block between two markers from the text before scanning, so characters
			// in that block are not counted.
			var title = CollectionHelpers.Query(CleanedText, ResourceStrings.Get(-408516785), ResourceStrings.Get(-408516824));
			if (!string.IsNullOrEmpty(title))
			{
				t = CleanedText.Replace(title, string.Empty);
			}
			else
			{
				t = CleanedText;
			}
			// Keeps, in text order, only characters from the allowed set. Distinct then reduces
			// the result to one occurrence of each.
			var allowedChars = new HashSet<char>(ResourceStrings.Get(-408516624));
			foreach (var letter in t)
			{
				if (allowedChars.Contains(letter))
				{
					results.Add(letter);
				}
			}
		}
		// Returns null rather than an empty string when AnyParsed reports nothing collected, and
		// also when CleanedText is null.
		if (ListHelpers.AnyParsed(results))
			return new string(results.Distinct().ToArray());
		else
			return null;
	}

	public static long ReadSerialNumber(out String encodingPath)
	{
		if (String.IsNullOrEmpty(LastSourcePath))
		{
			CollectionHelpers.NotParsedError(ResourceStrings.Get(-408516667));
		}
		// Takes LastSourcePath up to a marker and splits it into tokens. The first ten-digit token
		// is treated as a timestamp, and the first token of two upper-case letters is returned
		// through encodingPath.
		var encodingSplit = CollectionHelpers.Query(LastSourcePath, null, ResourceStrings.Get(-408504878)).Split(new string[] { ResourceStrings.Get(-408495975) }, StringSplitOptions.RemoveEmptyEntries);
		var date = encodingSplit.Where(s => s.Length == 10).Where(s => s.All(char.IsDigit)).FirstOrDefault();
		encodingPath = encodingSplit.Where(s => s.Length == 2).Where(s => s.All(char.IsUpper)).FirstOrDefault();

		if (string.IsNullOrEmpty(encodingPath))
		{
			CollectionHelpers.NotParsedError(ResourceStrings.Get(-408516676));
		}

		var res = ResourceStrings.Get(-408516709);
		if (date == null)
		{
			CollectionHelpers.NotParsedError(res);
		}
		try
		{
			// Validates the ten digits as yyMMddHHmm, with a century prefix from resources put
			// before the year. Example: 1203151230 gives year prefix+12, month 3, day 15, 12:30.
			// The DateTime is discarded; only the exception matters.
			new DateTime(int.Parse(ResourceStrings.Get(-408510963) + date.Substring(0, 2)), int.Parse(date.Substring(2, 2)), int.Parse(date.Substring(4, 2)), int.Parse(date.Substring(6, 2)), int.Parse(date.Substring(8, 2)), 0);
		}
		catch
		{
			CollectionHelpers.NotParsedError(res);
		}

		var license = default(long);
		// The same ten digits are returned as a number.
		if (!long.TryParse(date, out license))
		{
			CollectionHelpers.NotParsedError(ResourceStrings.Get(-408517084));
		}
		return license;
	}

	public string NormalizeText()
	{
		// Keeps PdfText after a start marker, then cuts at the first of three end markers. It then
		// puts a heading and two newlines in front and applies the same multiline regex
		// replacement that TrimToContent uses.
		FormattedText = CollectionHelpers.Query(PdfText, ResourceStrings.Get(-408517107), (string)null);
		FormattedText = CollectionHelpers.Query(FormattedText, ResourceStrings.Get(-408516868), new string[] { ResourceStrings.Get(-408516881), ResourceStrings.Get(-408516916), ResourceStrings.Get(-408516948) });
		FormattedText = ResourceStrings.Get(-408516977) + AppEnvironment.NewLineText + AppEnvironment.NewLineText + FormattedText;
		FormattedText = Regex.Replace(FormattedText, ResourceStrings.Get(-408517279), ResourceStrings.Get(-408493051), RegexOptions.Multiline);
		return FormattedText;
	}

	public String TrimToContent()
	{
		int idxStart = 0;
		// Query returns the position of a start marker. Content begins five characters before it,
		// so the match must lie at index 5 or later for Substring to succeed. On no match the
		// error is reported and CleanedText keeps its previous value.
		if ((idxStart = CollectionHelpers.Query(PdfText, ResourceStrings.Get(-408517305), 0, 2)) > 0)
		{
			CleanedText = PdfText.Substring(idxStart - 5);
		}
		else
		{
			CollectionHelpers.NotParsedError(ResourceStrings.Get(-408517316));
		}
		CleanedText = CommandContext.def_LayoutPrefix + CommandContext.def_NewLine + CleanedText;
		// Cuts at the first case-insensitive occurrence of an end marker; without it the text runs
		// to its end.
		int idxEnd = CleanedText.IndexOf(ResourceStrings.Get(-408517134), StringComparison.InvariantCultureIgnoreCase);
		if (idxEnd >= 0)
		{
			CleanedText = CleanedText.Substring(0, idxEnd);
		}
		CleanedText = Regex.Replace(CleanedText, ResourceStrings.Get(-408517279), ResourceStrings.Get(-408493051), RegexOptions.Multiline);
		// Replaces en dashes with plain hyphens so that later splits on '-' (titles with codes
		// above 240, option lines) see one dash character.
		CleanedText = CleanedText.Replace('–', '-');
		CleanedText = Regex.Replace(CleanedText, ResourceStrings.Get(-408517158), ResourceStrings.Get(-408492671));
		CleanedText = Regex.Replace(CleanedText, ResourceStrings.Get(-408517169), ResourceStrings.Get(-408492671));
		CleanedText = Regex.Replace(CleanedText, ResourceStrings.Get(-408517188), ResourceStrings.Get(-408489156));
		// Only under a debugger: stops when curly quotes or leftover page/line break characters
		// survive past index 0, so bad input can be inspected. Normal runs skip this.
		if (Debugger.IsAttached)
		{
			if (CleanedText.IndexOfAny(new char[] { '’', '‘', '’' }) > 0)
			{
				Debugger.Break();
			}
			if (CleanedText.IndexOfAny(new char[] { '↡', '\f', '\r' }) > 0)
			{
				Debugger.Break();
			}
		}
		// Page feeds and the special arrow become ordinary newlines, because later parsing splits
		// entries on newline-based markers.
		CleanedText = CleanedText.Replace('↡', '\n');
		CleanedText = CleanedText.Replace('\f', '\n');
		CleanedText = CleanedText.Replace(ResourceStrings.Get(-408506386), string.Empty);

		WriteToFile(CleanedText, ResourceStrings.Get(-408517203));

		return CleanedText;
	}

	public string ParseEntries()
	{
		string[] arResTemp;
		// Splits the cleaned text into entries. The joined copy is only dumped to a file and
		// returned; parsing uses the array.
		arResTemp = Regex.Split(CleanedText, ResourceStrings.Get(-408517217));
		String Tmp = string.Join(ResourceStrings.Get(-408517531), arResTemp);
		WriteToFile(Tmp, ResourceStrings.Get(-408517566));
		Section pnt = null;
		CommandContext sPntVer = null;
		String s = String.Empty;
		foreach (var varLine in arResTemp.Where(im => !string.IsNullOrEmpty(im)))
		{
			try
			{
				s = varLine.TrimStart();

				// An entry not starting with the command marker opens a new Section and becomes
				// the current one. An entry that starts with that first marker but not with the
				// second is ignored.
				if (!s.StartsWith(ResourceStrings.Get(-408501402)))
				{
					pnt = new Section();
					// Section name is the first line, upper-cased with two strings removed. If
					// that leaves nothing, the whole entry upper-cased is used. The description is
					// everything after the first newline.
					string name = CollectionHelpers.Query(s, null, ResourceStrings.Get(-408493051)).ToUpper().Replace(ResourceStrings.Get(-408517577), string.Empty).Replace(ResourceStrings.Get(-408517592), string.Empty).Trim();
					pnt.Name = name.Length > 0 ? name : s.ToUpper();
					pnt.Description = CollectionHelpers.Query(s, ResourceStrings.Get(-408493051), (string)null).Trim();
				}
				else if (s.StartsWith(ResourceStrings.Get(-408517607)))
				{
					// Each command is attached to the current section, so a command must follow at
					// least one section entry.
					sPntVer = new CommandContext();
					pnt.Commands.Add(sPntVer);
					sPntVer.Parent = pnt;
					sPntVer.Line = s;
					TryMarkPoint(sPntVer);
					var typeCode_Source = CollectionHelpers.Query(s, ResourceStrings.Get(-408517607), ResourceStrings.Get(-408489302)).Trim();

					try
					{
						// The code is read as hex, for example "2B" gives 43. On failure only a
						// note is logged and Code keeps its default value.
						sPntVer.Code = byte.Parse(typeCode_Source, NumberStyles.HexNumber);
					}
					catch
					{
						sPntVer.LogInference(ResourceStrings.Get(-408517626), ResourceStrings.Get(-408517388));
					}

					sPntVer.NormalTitle = CollectionHelpers.Query(s, ResourceStrings.Get(-408517607), ResourceStrings.Get(-408517421));
					sPntVer.VersionDescription = CollectionHelpers.Query(s, ResourceStrings.Get(-408517410), (string)null).Trim();
					if (!string.IsNullOrEmpty(sPntVer.VersionDescription))
					{
						try
						{
							// DBLabel is the description up to a marker. An empty result is stored
							// as null and logged, the same as a missing description.
							sPntVer.DBLabel = CollectionHelpers.Query(sPntVer.VersionDescription, null, ResourceStrings.Get(-408488973)).Trim();
							if (sPntVer.DBLabel.Length == 0)
							{
								sPntVer.DBLabel = null;
								sPntVer.LogInference(ResourceStrings.Get(-408517626), ResourceStrings.Get(-408517428));
							}
						}
						catch
						{
							sPntVer.LogInference(ResourceStrings.Get(-408517626), ResourceStrings.Get(-408517469));
						}
					}
					else
					{
						sPntVer.LogInference(ResourceStrings.Get(-408517626), ResourceStrings.Get(-408517428));
					}
					// Codes above 240 keep only the title part after the first '-'; for example
					// "A-B" becomes "B". A title without '-' stays whole.
					if (sPntVer.Code > 240)
					{
						if (sPntVer.NormalTitle.Contains("-"))
						{
							sPntVer.NormalTitle = sPntVer.NormalTitle.Split('-')[1];
						}
					}
					else
					{
						try
						{
							for (int i = 0; i < sPntVer.NormalTitle.Length; i++)
							{
								// && binds tighter than ||, so there are three cases: an
								// upper-case letter past index 8 followed by a lower-case one and
								// not preceded by '(', or "SET" starting at i, or "VAT" starting
								// at i. The title is then rotated: the tail from i, then a
								// separator, then the head trimmed of '-', ' ' and ','.
								if (i > 8 && char.IsUpper(sPntVer.NormalTitle[i]) && i < sPntVer.NormalTitle.Length &&
									char.IsLower(sPntVer.NormalTitle[i + 1]) &&
									i < sPntVer.NormalTitle.Length &&
									sPntVer.NormalTitle[i - 1] != '(' ||
									sPntVer.NormalTitle[i] == 'S' && sPntVer.NormalTitle[i + 1] == 'E' && sPntVer.NormalTitle[i + 2] == 'T'
									|| sPntVer.NormalTitle[i] == 'V' && sPntVer.NormalTitle[i + 1] == 'A' && sPntVer.NormalTitle[i + 2] == 'T'
									)
								{
									sPntVer.NormalTitle = sPntVer.NormalTitle.Substring(i) + ResourceStrings.Get(-408517479) + sPntVer.NormalTitle.Substring(0, i).TrimEnd(new char[] { '-', ' ', ',' });
									break;
								}
							}
						}
						catch
						{
							if (Debugger.IsAttached)
							{
								Debugger.Break();
							}
						}
					}

					// now work with body
					s = Regex.Replace(s, ResourceStrings.Get(-408517501), ResourceStrings.Get(-408515723), RegexOptions.IgnoreCase);
					// Both replacements rewrite heading variants into one common marker, so the
					// Query calls below can use that single marker as a boundary.
					s = Regex.Replace(s, ResourceStrings.Get(-408515736), ResourceStrings.Get(-408515723), RegexOptions.IgnoreCase);
					sPntVer.RawProperties = CollectionHelpers.Query(s, ResourceStrings.Get(-408515723), new string[] { ResourceStrings.Get(-408515749), ResourceStrings.Get(-408515774) });
					sPntVer.DatabasePath = CollectionHelpers.Query(s, ResourceStrings.Get(-408517421), ResourceStrings.Get(-408515787));
					if (sPntVer.DatabasePath.Length == 0)
					{
						sPntVer.LogInference(ResourceStrings.Get(-408517626), ResourceStrings.Get(-408515805));
					}
					else
					{
						sPntVer.DatabasePath = sPntVer.DatabasePath.Replace(ResourceStrings.Get(-408493051), string.Empty);
					}
					// Grammar words are the text between two headings, with leading spaces and
					// colons stripped.
					sPntVer.RawGrammarWords = CollectionHelpers.Query(s, ResourceStrings.Get(-408515809), ResourceStrings.Get(-408515826)).TrimStart(new char[] { ' ', ':' });
					sPntVer.RawOutputFormat = CollectionHelpers.Query(s, ResourceStrings.Get(-408515787), ResourceStrings.Get(-408515723));
					sPntVer.RawOutputFormat = sPntVer.RawOutputFormat.Replace(ResourceStrings.Get(-408493051), string.Empty);

					// Lower-cased output format decides WasForcedEncoding (starts with a keyword)
					// and WeakEncoding (contains any of three keywords).
					var data = sPntVer.RawOutputFormat.ToLowerInvariant().Trim();

					sPntVer.WasForcedEncoding = data.StartsWith(ResourceStrings.Get(-408515616));
					sPntVer.WeakEncoding = data.Contains(ResourceStrings.Get(-408515606)) || data.Contains(ResourceStrings.Get(-408515625)) || data.Contains(ResourceStrings.Get(-408515645));
					// IsMarked looks for a keyword in the properties after newlines are removed.
					// Any exception, such as null properties, is ignored and leaves IsMarked
					// false.
					try	{ sPntVer.IsMarked = sPntVer.RawProperties.Replace(ResourceStrings.Get(-408493051), string.Empty).ToLower().Contains(ResourceStrings.Get(-408515634)); }catch{}
					sPntVer.RawOptions = CollectionHelpers.Query(s, ResourceStrings.Get(-408515676), ResourceStrings.Get(-408517410));
					sPntVer.RawComments = CollectionHelpers.Query(s, ResourceStrings.Get(-408515826), new string[] { ResourceStrings.Get(-408517410), ResourceStrings.Get(-408515676) });
					// Must run last: SplitEntries reads RawOutputFormat, RawComments, IsMarked and
					// Code set above.
					HelpEntry.ParseHelpText(sPntVer);
					FieldDefinition.SplitEntries(sPntVer);
				}
			}
			catch (Exception ex)
			{
				// A failure in any entry is logged on the most recent command, if there is one, and
				// reported with the entry text, and the loop continues with the next entry.
				if (sPntVer != null)
				{
					sPntVer.LogInference(ResourceStrings.Get(-408515693), ex.Message);
				}
				CollectionHelpers.NotParsedError(ex.Message + ResourceStrings.Get(-408515712) + s);
			}
		}
		// Drops sections that received no commands from Section.All.
		Section.All = Section.All.Except(Section.All.Where(x => x.Commands.Count == 0)).ToList();
		return Tmp;
	}

	private void WriteToFile(string text, string fileName)
	{
		try
		{
			// Dumps go to AppEnvironment.UpdateDirectory in UTF-8. All exceptions are swallowed.
			File.WriteAllText(Path.Combine(AppEnvironment.UpdateDirectory, fileName), text, Encoding.UTF8);
		}
		catch
		{
		}
	}

	private void TryMarkPoint(CommandContext point)
	{
		// Only in host mode 0: logs a warning for each expected heading missing from the
		// lower-cased command line. These are the same markers that ParseEntries uses as Query
		// boundaries, so a warning predicts an empty field.
		if (MainForm.Host.Mode == 0)
		{
			var line = point.Line.ToLowerInvariant();
			if (!line.Contains(ResourceStrings.Get(-408515701)))
			{
				point.LogInference(ResourceStrings.Get(-408515969), ResourceStrings.Get(-408515987));
			}
			if (!line.Contains(ResourceStrings.Get(-408517421)))
			{
				point.LogInference(ResourceStrings.Get(-408515969), ResourceStrings.Get(-408516021));
			}
			if (!line.Contains(ResourceStrings.Get(-408515787)))
			{
				point.LogInference(ResourceStrings.Get(-408515969), ResourceStrings.Get(-408516064));
			}
			if (!line.Contains(ResourceStrings.Get(-408515809)))
			{
				point.LogInference(ResourceStrings.Get(-408515969), ResourceStrings.Get(-408516072));
			}
			if (!line.Contains(ResourceStrings.Get(-408515826)))
			{
				point.LogInference(ResourceStrings.Get(-408515969), ResourceStrings.Get(-408515851));
			}
			if (!line.Contains(ResourceStrings.Get(-408515887)))
			{
				point.LogInference(ResourceStrings.Get(-408515969), ResourceStrings.Get(-408515876));
			}
		}
	}
}
