/*
 * Three status codes: zero for OK, one to continue, minus one for failure.
 */
namespace CalleRel
{
    public enum EnumStatus
    {
        StausOK = 0,
        StatusContinue = 1,
        StatusNG = -1,
    }
}
