/// <summary>
/// Lets a structure expose and change its foundation type.
/// </summary>
public interface IFoundation
{
    Enums.FoundationType FoundationType { get; set; }
}
