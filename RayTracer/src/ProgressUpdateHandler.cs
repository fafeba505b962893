/*
 * Declares the callback signature for row-by-row rendering progress notifications.
 */
namespace RayTracer
{
    public delegate void ProgressUpdateHandler(object sender, UpdateEventArgs e);
}
