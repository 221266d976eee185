/*
 * Names Male and Female, with None first so it is the enum's default value.
 */
namespace Assets.Common.IKP.Scripts
{
	public enum Sex {
		None,
		Male,
		Female
	}
}
