/*
 * Declares a class with no members.
 */
namespace ParkingGame.Traffic_v2
{
	public class TrafficPointData
	{
	}
}
