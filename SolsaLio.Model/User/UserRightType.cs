namespace SolsaLio.Model.User;

/// <summary>
/// The ids of the rights a user can hold; the token's "rights" claim lists them.
/// </summary>
public static class UserRightType
{
    public const int ExternalDelivery = 3;
}
