/*
 * Holds three integer parts that start at 0. They are set either directly or from groups 1 to 3 of
 * a regex match on a string. ToVersionString joins them in major, minor, patch order.
 */
using System.Text.RegularExpressions;

internal sealed class SemanticVersion
{
	private int _major = 0;

	private int _minor = 0;

	private int _patch = 0;

	/// <summary>
	/// 构造函数
	/// </summary>
	/// <param name="major">主版本</param>
	/// <param name="minor">次版本</param>
	/// <param name="patch">修订版本</param>
	public SemanticVersion(int major, int minor, int patch)
	{
		Major(major);
		Minor(minor);
		Patch(patch);
	}

	public SemanticVersion(string version)
	{
		Regex regex = new Regex(StringTable.edr(-922820155));
		Match match = regex.Match(version);
		// Without a match the three parts keep their initial 0.
		if (match.Success)
		{
			Major(int.Parse(match.Groups[1].Value));
			Minor(int.Parse(match.Groups[2].Value));
			Patch(int.Parse(match.Groups[3].Value));
		}
	}

	public int Major()
	{
		return _major;
	}

	public void Major(int value)
	{
		_major = value;
	}

	public int Minor()
	{
		return _minor;
	}

	public void Minor(int value)
	{
		_minor = value;
	}

	public int Patch()
	{
		return _patch;
	}

	public void Patch(int value)
	{
		_patch = value;
	}

	/// <summary>
	/// 返回版本号
	/// </summary>
	/// <returns></returns>
	public string ToVersionString()
	{
		// The same StringTable separator entry goes between major and minor and between minor and
		// patch.
		return Major().ToString() + StringTable.edr(-922839841) + Minor().ToString() + StringTable.edr(-922839841) + Patch().ToString();
	}
}
