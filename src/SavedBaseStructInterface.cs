/// <summary>
/// Implementers reset via Clear and exchange state through RWInside with a DataRW, which returns a
/// bool.
/// </summary>
public interface SavedBaseStructInterface {
    void Clear();
    bool RWInside( DataRW data );
}
