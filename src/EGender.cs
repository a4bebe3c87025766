/// <summary>
/// Genders, with invalid at 0, so default(EGender) is invalid.
/// </summary>
public enum EGender {
	invalid = 0,
	male = 1,
	female = 2,
}
