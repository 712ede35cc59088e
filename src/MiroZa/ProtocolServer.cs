namespace MiroZa
{
}
