/// <summary>
/// The service behind Services.ApartmentReward. No code reads a member of it yet: it stands
/// registered for the apartment reward flow.
/// </summary>
public class ApartmentReward
{
}
