/// <summary>
/// Implementers reset in Init; RW2 takes a DataRW and returns this interface type.
/// </summary>
public interface MapSettingInterface {
    void Init();
    MapSettingInterface RW2( DataRW data );
}
