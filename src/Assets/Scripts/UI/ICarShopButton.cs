/// <summary>
/// One of the shop's action buttons (buy, select, like-us), shown for the centred car.
/// </summary>
public interface ICarShopButton
{
    void Display(PlayerCar car);
    void Hide();
}
