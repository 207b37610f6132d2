/*
 * Declares Class1, an empty public class with no members or behaviour.
 */
namespace TMS.Deliver
{
    public class Class1
    {
    }
}
