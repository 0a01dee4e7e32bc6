/*
 * View models implementing this can be switched into designer mode and started through
 * DesignerStart.
 */
namespace SylaTra.Application.Common.Interfaces
{
    public interface IDesignableViewModel
    {
        bool DesignerMode { get; set; }

        void DesignerStart();
    }
}
