/*
 * Raises OnItemTransformed whenever TransformPart is called, passing the object and both matrices
 * to the handlers; the scene itself never applies either matrix to the object, it only reports
 * them.
 */
using System;
using FenreLin.XMath;

namespace FenreLin.XMath {
    public class XDScene : ItemManager<XDObject> {

        public event EventHandler<OzObjectTransformationArgs> OnItemTransformed;
        public void CallOnTransform(OzObjectTransformationArgs args) {
            var handler = OnItemTransformed;
            if (handler != null)
                handler(this, args);
        }

        public void TransformPart(XDObject obj, XDMatrix<double> TransformationMatrix, XDMatrix<double> TransformationMatrixEredo) {
            CallOnTransform(new OzObjectTransformationArgs(obj, TransformationMatrix, TransformationMatrixEredo));
        }
    }
}
