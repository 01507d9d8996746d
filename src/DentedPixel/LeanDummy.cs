/*
 * Declares an empty DentedPixel class with no members.
 */
namespace DentedPixel {
	public class LeanDummy {
	}
}
