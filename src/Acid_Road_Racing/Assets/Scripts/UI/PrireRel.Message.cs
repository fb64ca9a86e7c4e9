namespace PrireRel.Message
{
}
