using System;
using System.Collections.Generic;
using System.Windows.Input;

/// <summary>
///   SendKeys parser class
/// </summary>
internal sealed class SendKeysParser
{
	/// <summary>
	///   The map of strings, enclosed in curly braces,
	///   that represent non-alphanumeric characters
	/// </summary>
	private readonly Dictionary<string, HotKey> specialKeys = new Dictionary<string, HotKey> {

		{ StringTable.Get(-923105281), new HotKey(Key.OemPlus, ModifierKeys.Shift) },
		{ StringTable.Get(-923105305), new HotKey(Key.D6, ModifierKeys.Shift) },
		{ StringTable.Get(-923105297), new HotKey(Key.D5, ModifierKeys.Shift) },
		{ StringTable.Get(-923105385), new HotKey(Key.Oem4, ModifierKeys.Shift) },
		{ StringTable.Get(-923105377), new HotKey(Key.Oem6, ModifierKeys.Shift) },
		{ StringTable.Get(-923105401), new HotKey(Key.Oem4) },
		{ StringTable.Get(-923105393), new HotKey(Key.Oem6) },
		{ StringTable.Get(-923105353), new HotKey(Key.D9, ModifierKeys.Shift) },
		{ StringTable.Get(-923105345), new HotKey(Key.D0, ModifierKeys.Shift) },
		{ StringTable.Get(-923105369), new HotKey(Key.Oem3, ModifierKeys.Shift) },
		{ StringTable.Get(-923105361), new HotKey(Key.Back) },
		{ StringTable.Get(-923105441), new HotKey(Key.Back) },
		{ StringTable.Get(-923105468), new HotKey(Key.Back) },
		{ StringTable.Get(-923105421), new HotKey(Key.Capital) },
		{ StringTable.Get(-923105438), new HotKey(Key.Delete) },
		{ StringTable.Get(-923105432), new HotKey(Key.Delete) },
		{ StringTable.Get(-923105515), new HotKey(Key.Down) },
		{ StringTable.Get(-923105536), new HotKey(Key.End) },
		{ StringTable.Get(-923105522), new HotKey(Key.Return) },
		{ StringTable.Get(-923106109), new HotKey(Key.Escape) },
		{ StringTable.Get(-923105478), new HotKey(Key.Help) },
		{ StringTable.Get(-923105503), new HotKey(Key.Home) },
		{ StringTable.Get(-923105492), new HotKey(Key.Insert) },
		{ StringTable.Get(-923107111), new HotKey(Key.Insert) },
		{ StringTable.Get(-923107129), new HotKey(Key.Left) },
		{ StringTable.Get(-923107086), new HotKey(Key.NumLock) },
		{ StringTable.Get(-923107076), new HotKey(Key.Next) },
		{ StringTable.Get(-923107093), new HotKey(Key.Prior) },
		{ StringTable.Get(-923107178), new HotKey(Key.Snapshot) },
		{ StringTable.Get(-923107198), new HotKey(Key.Right) },
		{ StringTable.Get(-923107186), new HotKey(Key.Scroll) },
		{ StringTable.Get(-923107138), new HotKey(Key.Tab) },
		{ StringTable.Get(-923107164), new HotKey(Key.Up) },
		{ StringTable.Get(-923107155), new HotKey(Key.F1) },
		{ StringTable.Get(-923107238), new HotKey(Key.F2) },
		{ StringTable.Get(-923107261), new HotKey(Key.F3) },
		{ StringTable.Get(-923107256), new HotKey(Key.F4) },
		{ StringTable.Get(-923107215), new HotKey(Key.F5) },
		{ StringTable.Get(-923107202), new HotKey(Key.F6) },
		{ StringTable.Get(-923107225), new HotKey(Key.F7) },
		{ StringTable.Get(-923107220), new HotKey(Key.F8) },
		{ StringTable.Get(-923107307), new HotKey(Key.F9) },
		{ StringTable.Get(-923107326), new HotKey(Key.F10) },
		{ StringTable.Get(-923107320), new HotKey(Key.F11) },
		{ StringTable.Get(-923107274), new HotKey(Key.F12) },
		{ StringTable.Get(-923107268), new HotKey(Key.F13) },
		{ StringTable.Get(-923107286), new HotKey(Key.F14) },
		{ StringTable.Get(-923106864), new HotKey(Key.F15) },
		{ StringTable.Get(-923106850), new HotKey(Key.F16) }
	};

	/// <summary>
	///   Resultant collection of KeyPresses
	/// </summary>
	private readonly List<HotKey> result = new List<HotKey>();

	/// <summary>
	///   The key sequence being parsed
	/// </summary>
	private string sequence;

	/// <summary>
	///   Current position in character parse sequence
	/// </summary>
	private int position;

	/// <summary>
	///   True if parser is in a parenthesis-enclosed
	///   simultaneous keypress sequence
	/// </summary>
	private bool inGroup;

	/// <summary>
	///   Modifier key status
	/// </summary>
	private ModifierKeys modifiers;

	public SendKeysParser()
	{
	}

	/// <summary>
	///   Parses the keys.
	/// </summary>
	/// <param name="keys">The key sequence.</param>
	/// <returns>The parsed key presses.</returns>
	public static IEnumerable<HotKey> Parse(string keys)
	{
		// A fresh parser is built for every call because the parser keeps its result list,
		// position, group flag and modifiers as fields, and reusing one would carry them over.
		return new SendKeysParser().ParseSequence(keys);
	}

	/// <summary>
	///   Parses the keys.
	/// </summary>
	/// <param name="keys">The key sequence.</param>
	/// <returns>The parsed key presses.</returns>
	public IEnumerable<HotKey> ParseSequence(string keys)
	{
		// The result list is never cleared here, so calling this twice on one instance appends the
		// second parse to the first.
		sequence = keys;
		position = 0;
		var num = position;

		// Modifier markers set bits that stay pending until a key, a brace name or "~" consumes
		// them; a trailing modifier with no key after it adds nothing and raises no error.
		while (position < keys.Length)
		{
			// CHECK FOR BRACE-ENCLOSED KEY PATTERN
			if (CurrentChar() == '{')
			{
				this.AddSpecialKey();

				// RESET STATE IF NOT (
				if ((!inGroup) && (modifiers != ModifierKeys.None))
				{
					modifiers = ModifierKeys.None;
				}
			}

			// CHECK FOR "~" (ENTER) ESCAPE
			else if (CurrentChar() == '~')
			{
				position++;
				this.AddKey(Key.Return);

				// RESET STATE IF NOT (
				if ((!inGroup) && (modifiers != ModifierKeys.None))
				{
					modifiers = ModifierKeys.None;
				}
			}

			// CHECK FOR "+" (SHIFT) ESCAPE
			else if (CurrentChar() == '+')
			{
				modifiers |= ModifierKeys.Shift;
				position++;
			}

			// CHECK FOR "^" (CONTROL) ESCAPE
			else if (CurrentChar() == '^')
			{
				modifiers |= ModifierKeys.Control;
				position++;
			}

			// CHECK FOR "%" (ALT) ESCAPE
			else if (CurrentChar() == '%')
			{
				modifiers |= ModifierKeys.Alt;
				position++;
			}

			// CHECK FOR START-GROUP (
			else if (CurrentChar() == '(')
			{
				if (inGroup)
				{
					Fail(StringTable.Get(-923106876));
				}
				inGroup = true;
				position++;
			}

			// CHECK FOR END-GROUP )
			else if (CurrentChar() == ')')
			{
				if (!inGroup)
				{
					Fail(StringTable.Get(-923106918));
				}

				// RESET STATE
				inGroup = false;
				modifiers = ModifierKeys.None;
				position++;
			}

			// OTHERWISE, ASSEMBLE KEY
			else if (IsKeyCharacter())
			{
				AddCharacterKey();

				// RESET STATE IF NOT (
				if ((!inGroup) && (modifiers != ModifierKeys.None))
				{
					modifiers = ModifierKeys.None;
				}
			}
			else
			{
				Fail(StringTable.Get(-923106903) + CurrentChar() + StringTable.Get(-923106997));
			}

			// This guard stops an endless loop when a branch consumes no input, such as a
			// character the key converter maps to Key.None.
			if (num == position)
			{
				Fail(StringTable.Get(-923106957) + CurrentChar() + StringTable.Get(-923106997));
			}

			num = position;
		}

		return result;
	}

	private void Fail(string message)
	{
		throw new Exception(message + Environment.NewLine + StringTable.Get(-923107058) + position);
	}

	/// <summary>
	///   Assembles the special KeyCode
	/// </summary>
	private void AddSpecialKey()
	{
		foreach (var pair in specialKeys)
		{
			var name = pair.Key;

			// A name matches only when it is followed directly by the character fetched from the
			// table; the extra 2 covers that character and the opening brace. The dictionary is
			// walked in enumeration order and the first match wins, so a name that is a prefix of
			// another can shadow it.
			if ((position + name.Length + 2 <= sequence.Length) &&
			    sequence.Substring(position + 1, name.Length + 1).Equals(name + StringTable.Get(-923105377), StringComparison.OrdinalIgnoreCase))
			{
				// This steps past the opening brace, the name and the closing character, so for a
				// five-letter name the position advances by 7.
				position += name.Length + 2;
				var key = pair.Value;
				this.AddKey(key);
				return;
			}
		}

		var num = sequence.IndexOf('}', position);

		// Fail always throws, so the second Fail below is reached only when a closing brace
		// exists, which keeps the substring length non-negative.
		if (num == -1)
		{
			Fail(StringTable.Get(-923107038));
		}

		Fail(StringTable.Get(-923106594) + sequence.Substring(position, num - position + 1));
	}

	/// <summary>
	///   Adds the current modifiers to the keypress before adding
	///   it to the list
	/// </summary>
	/// <param name="key">your new key</param>
	private void AddKey(HotKey key)
	{
		if (modifiers != ModifierKeys.None)
		{
			// The group or prefix modifiers are OR-ed onto any modifiers already in the mapped
			// key, so a shifted map entry keeps Shift when Control is also pending.
			key = new HotKey(key.GetKey(), key.GetModifiers() | modifiers);
		}

		result.Add(key);
	}

	/// <summary>
	///   Adds the key.
	/// </summary>
	/// <param name="key">The key.</param>
	private void AddKey(Key key)
	{
		this.AddKey(new HotKey(key));
	}

	/// <summary>
	///   Converts the alphanumeric character key to a
	///   System.Windows.Input.Key enum value
	/// </summary>
	private void AddCharacterKey()
	{
		var key = Key.None;
		var n = ModifierKeys.None;
		var value = CurrentChar().ToString();
		// Characters in the shared map take priority; only unmapped characters go through the case
		// check and KeyConverter.
		var mapped = CharKeyMap.Instance.GetKey(value[0]);

		if (mapped != null)
		{
			key = mapped.GetKey();
			n = mapped.GetModifiers();
		}
		else
		{
			// An upper-case letter is lowered and sent with Shift, so "A" becomes A plus Shift.
			// This branch sets n to Shift only and ignores any other modifiers here; AddKey merges
			// the pending ones afterwards.
			if (char.IsUpper(value, 0))
			{
				value = value.ToLower();
				n = ModifierKeys.Shift;
			}

			// KeyConverter throws for a string it cannot convert, so the exception comes from
			// there instead of from Fail.
			key = (Key)new KeyConverter().ConvertFromInvariantString(value);
		}

		// When the key is None the position is not advanced, and the loop's no-progress check then
		// fails.
		if (key != Key.None)
		{
			this.AddKey(new HotKey(key, n));
			position++;
		}
	}

	/// <summary>
	///   Checks to see if the current character is a valid key character
	/// </summary>
	/// <returns>True if the character is valid as part of a KeyCode</returns>
	private bool IsKeyCharacter()
	{
		// Letters and digits are always accepted here even when they are absent from the map,
		// leaving their conversion to KeyConverter.
		return char.IsLetterOrDigit(CurrentChar()) || (CharKeyMap.Instance.GetKey(CurrentChar()) != null);
	}

	/// <summary>
	///   Gets the current character.
	/// </summary>
	/// <value>The current character.</value>
	private char CurrentChar()
	{
		// The caller must keep position below the sequence length, or indexing throws.
		return sequence[position];
	}
}
