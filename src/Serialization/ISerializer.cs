/*
 * Converts objects to strings and back through one serialization contract.
 */
namespace TorneFen.CarUtils.Serialization
{
    public interface ISerializer
    {
        string Serialize(object obj);
        object DeSerialize(string input);

    }
}
