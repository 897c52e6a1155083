/*
 * Holds the product pictures in a designer-built ImageList loaded from the form's resources and
 * hands them out by index. The form serves only as the container for that list.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace ProductsClassLibrary
{
  public class FormProducts:Form  
  {
    private System.Windows.Forms.ImageList imageListProducts;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    private System.ComponentModel.IContainer components = null;

    public FormProducts()
    {
        InitializeComponent();
    }

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormProducts));
      this.imageListProducts = new System.Windows.Forms.ImageList(this.components);
      this.SuspendLayout();
      // 
      // imageListProducts
      // 
      this.imageListProducts.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListProducts.ImageStream")));
      this.imageListProducts.TransparentColor = System.Drawing.Color.Transparent;
      this.imageListProducts.Images.SetKeyName(0, "Uknown");
      this.imageListProducts.Images.SetKeyName(1, "Biowave");
      this.imageListProducts.Images.SetKeyName(2, "Lightwave");
      this.imageListProducts.Images.SetKeyName(3, "GeneQuant");
      this.imageListProducts.Images.SetKeyName(4, "nanophotometer.jpg");
      this.imageListProducts.Images.SetKeyName(5, "GE NanoVue");
      this.imageListProducts.Images.SetKeyName(6, "PKI Lambda");
      this.imageListProducts.Images.SetKeyName(7, "Hoefer Vision.JPG");
      this.imageListProducts.Images.SetKeyName(8, "LibraTES.JPG");
      this.imageListProducts.Images.SetKeyName(9, "vivaspec.jpg");
      this.imageListProducts.Images.SetKeyName(10, "DenvilleBioWaveII2.jpg");
      this.imageListProducts.Images.SetKeyName(11, "DenvillespecS50_60_70_80.jpg");
      this.imageListProducts.Images.SetKeyName(12, "pico200.jpg");
      // 
      // FormProducts
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(292, 266);
      this.Name = "FormProducts";
      this.Text = "FormProducts";
      this.ResumeLayout(false);

    }
    #endregion



    /// <summary>
    /// Keys 0 to 12 are named in InitializeComponent. An index outside the list's range throws.
    /// </summary>
    public Image ProductImage(int imageindex)
    {
      return imageListProducts.Images[imageindex];
    }
  }
}
