/*
 * Declares a settable stroke and a ratio pairing a distance with an angular measure.
 */
using Fenlenex.Units;

namespace Fenlenex.Model1
{
public interface IActuator
{
	UserDistanceMeasurement Stroke
	{
		get;
		set;
	}
	
	UserDistanceMeasurement RatioDistance
	{
		get;
		set;
	}
	
	UserAngularMeasurement RatioRevolutions
	{
		get;
		set;
	}

} // interface IActuator
}
