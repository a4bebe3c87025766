internal enum EMoney
{
}
