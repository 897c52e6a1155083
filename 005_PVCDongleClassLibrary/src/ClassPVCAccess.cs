/*
 * Gates use of a product by serial number. Only one product code is restricted. For that product,
 * the code passed in is checked first. If it fails, a dialog asks the user for a new code, and
 * this repeats until a code matches the value computed from serial and product, or the dialog is
 * closed without OK. A code accepted from the dialog is written back through accesscode.
 */
namespace PVCDongleClassLibrary
{
    public class ClassPVCAccess
    {
        public static bool IsAllowed(string product, string serial, ref string accesscode)
        {
            bool allowed = true;

            if (IsRestricted(product))
            {
                allowed = false;

                ClassPVCDongle thedongle = new ClassPVCDongle();

                System.Windows.Forms.DialogResult PVCformresult = System.Windows.Forms.DialogResult.OK; 
                
                do
                {
                    // CodeOK takes serial first and product second. If the dialog returns anything
                    // but OK, the loop stops and false is returned.
                    allowed = thedongle.CodeOK(serial, product, accesscode);

                    if (!allowed)
                    { //show PVCInstrumentAccessForm

                        FormPVCInstrumentAccess PVCFormPVCInstrumentAccess = new FormPVCInstrumentAccess(ProductsClassLibrary.ClassProducts.CodeToName(product), serial);
                        PVCformresult = PVCFormPVCInstrumentAccess.ShowDialog();

                        if (PVCformresult == System.Windows.Forms.DialogResult.OK)
                        {
                            accesscode = PVCFormPVCInstrumentAccess.accesscode;
                        }

                    }

                } while ((!allowed) && (PVCformresult == System.Windows.Forms.DialogResult.OK));

            }

            return allowed;
        }

        private static bool IsRestricted(string product)
        {
            bool restricted = false;
            int iproduct = ProductsClassLibrary.ClassProducts.CodeToInt(product);

            // Only the product whose integer code is 7122 is restricted. Every other product
            // passes without any dialog.
            if (iproduct != 7122)
            {
                //not restricted
            }
            else
                restricted = true;

            return restricted;
            
        }


    }
}
