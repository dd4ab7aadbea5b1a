namespace Utility
{
}
