/*
 * Enumerations selecting the homing method and the homing direction.
 */
namespace Fenlenex.Model1
{
public enum HomeMethod { HomeToHardStop, HomeToLimit };
public enum HomeDirection { HomeDirectionNegative, HomeDirectionPositive };
}
