namespace PrireRel.CameraStates
{
}
