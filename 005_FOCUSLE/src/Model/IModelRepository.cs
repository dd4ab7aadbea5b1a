/*
 * Loads a model into a ref argument and saves one, each returning bool.
 */
namespace FOCUSLE.Model
{
    public interface IModelRepository<TModel> where TModel : new()
    {
        bool Load(ref TModel model);

        bool Save(TModel model);
    }
}
