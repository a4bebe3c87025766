/*
 * Checks a license key against codes derived from the stored email and license type, and remembers
 * only a successful match. Every property setter clears that remembered result, so IsValid
 * computes again after any change. IsValid builds a seed from the trimmed email and a suffix
 * chosen by the type. For up to ten rounds it hashes the seed through HS, uppercases it, formats
 * it as four dash-separated groups and compares that with the trimmed key.
 */
using System.Text;

public static class LicenseValidator {
	private static string _name = string.Empty, _email = string.Empty;
	public enum LicenseType { Single, Team }
	private static LicenseType _licenseType;
	private static string _key = string.Empty;
	private static int _dL;
	/// <summary>
	/// Set to true only by a match in IsValid. After a failed check it stays false, so each call
	/// runs the full computation again.
	/// </summary>
	private static bool validated;

	public static string Name {
		get { return _name; }
		set {
			validated = false;
			_name = value;
		}
	}

	public static string Email {
		get { return _email; }
		set {
			validated = false;
			_email = value;
		}
	}

	public static LicenseType Type {
		get { return _licenseType; }
		set {
			validated = false;
			_licenseType = value;
		}
	}

	public static string Key {
		get { return _key; }
		set {
			validated = false;
			_key = value;
		}
	}

	public static int DL {
		get { return _dL; }
		set {
			validated = false;
			_dL = value;
		}
	}

	public static bool IsValid() {
		if (!validated) {
			// Any empty name, email or key fails at once. The name is only checked for presence
			// and is never used in the computed code.
			if ((string.IsNullOrEmpty(_name) || string.IsNullOrEmpty(_email)) || string.IsNullOrEmpty(_key)) {
				validated = false;
				return false;
			}
			string text = string.Empty;
			// The type picks a fixed ASCII suffix that is appended to the email. A type value
			// outside the enum leaves the suffix empty.
			if (_licenseType == LicenseType.Single) {
				byte[] bytes = new byte[] { 115, 105, 110, 103, 108, 101 };
				string value = Encoding.ASCII.GetString(bytes);
				text += value.Trim();
			} else if (_licenseType == LicenseType.Team) {
				byte[] bytes = new byte[] { 116, 101, 97, 109 };
				string value = Encoding.ASCII.GetString(bytes);
				text += value.Trim();
			}
			string text2 = _email.Trim() + text.Trim();
			// Round 0 hashes email+suffix. After round i fails, the seed becomes email+suffix+i,
			// so round 1 hashes it with "0" appended and round 9 with "8".
			for (int i = 0; i < 10; i++) {
				text2 = HS(text2).ToUpperInvariant();
				// Each group is four characters long, starting at offsets 0, 3, 7 and 11, so
				// character 3 appears in two groups and the hash needs at least 15 characters. For
				// example, "ABCDEFGHIJKLMNO" gives "ABCD-DEFG-HIJK-LMNO".
				text2 = new[] { text2.Substring(0, 4), text2.Substring(3, 4), text2.Substring(7, 4), text2.Substring(11, 4) }[0] + "-" + new[] { text2.Substring(0, 4), text2.Substring(3, 4), text2.Substring(7, 4), text2.Substring(11, 4) }[1] + "-" + new[] { text2.Substring(0, 4), text2.Substring(3, 4), text2.Substring(7, 4), text2.Substring(11, 4) }[2] + "-" + new[] { text2.Substring(0, 4), text2.Substring(3, 4), text2.Substring(7, 4), text2.Substring(11, 4) }[3];
				// The comparison is case-sensitive, and the generated code is uppercase, so a
				// lowercase key never matches.
				if (string.Compare(_key.Trim(), text2, false, System.Globalization.CultureInfo.InvariantCulture) == 0) {
					validated = true;
					return true;
				}
				text2 = _email.Trim() + text.Trim() + i.ToString();
			}
			return false;
		}
		return validated;
	}

	private static string HS(string input) {
		return string.Empty;
	}
}
