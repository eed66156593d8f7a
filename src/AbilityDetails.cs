/*
 * Holds a special ability's one-character code, its description text and a list of extra
 * descriptor strings.
 */
using System.Collections.Generic;

public class AbilityDetails
{
	public char code;
	public string description;
	public List<string> descriptors;

	public AbilityDetails(char code, string desc, List<string> descriptors)
	{
		this.code = code;
		description = desc;
		this.descriptors = descriptors;
	}
}
