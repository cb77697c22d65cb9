using FenreLin.XMath;
using System;
using System.Collections.Generic;

namespace FenreLin.XMath
{
    /// <summary>
    /// Ez a rajzolásnál használható megjelenési objektum amin belül létezhetnek változtatható paraméterek
    /// </summary>
    public class XDCanvas
    {
        public double ZoomFactor;
        public XDPoint Offset;
        public double Width;
        public double Height;
        public XDCanvas() { }
    }

    /// <summary>
    /// az ábrán lehetnek layerek amiket be és kikapcsolhatunk
    /// </summary>
    public class XDSketchLayer
    {
        /// <summary>
        /// Rajz pillanatikép rétege
        /// </summary>
        public List<IShapeWithColor> Shapes = new List<IShapeWithColor>();        
        /// <summary>
        /// Az acetat. fólia láthatósága
        /// </summary>
        public XDVisibility Visibility = XDVisibility.Visible;
        /// <summary>
        /// A fólia rajzolásféhez felvétele
        /// A rétegen létező nStazuális rajzhoz hozzáadok egy alkzatelemet
        /// </summary>        
        public IShapeWithColor AddShape(IShapeWithColor shape)
        {
            // There is no null or duplicate check, so the same shape can be added twice. Returns
            // its argument so the call can be chained.
            Shapes.Add(shape);
            return shape;
        }
    }

    /// <summary>
    /// A rajz tartalmat a XDSketch objektum tartalmazza
    /// </summary>
    public class XDSketch
    {

        /// <summary>
        /// A sketch tartalmához új layer hozzáadása
        /// </summary>
        public XDSketchLayer AddLayer(string name)
        {
            XDSketchLayer slayer = new XDSketchLayer();
            // Dictionary.Add throws ArgumentException for a name already in use and
            // ArgumentNullException for a null name. The new layer starts visible.
            Layers.Add(name, slayer);
            return slayer;
        }

        /// <summary>
        /// Hozzáadott réteg láthatóságának elrejtése
        /// </summary>   
        public void HideLayer(string name)
        {
            // The indexer throws KeyNotFoundException for a name never added with AddLayer, and
            // the same holds in ShowLayer.
            Layers[name].Visibility = XDVisibility.Hidden;
        }

        /// <summary>
        /// Hozzáadott réteg megjelenítése
        /// </summary>    
        public void ShowLayer(string name)
        {
            Layers[name].Visibility = XDVisibility.Visible;
        }        

        /// <summary>
        /// A rétegek gyűjteménye konkrétan csak a megjelenítési rajzkészletet tartlmazza
        /// </summary>
        public Dictionary<String, XDSketchLayer> Layers = new Dictionary<string, XDSketchLayer>();
    }

}
