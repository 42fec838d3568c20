using UnityEngine;

public class _GUI_Compass : MonoBehaviour
{
    private const int no_circle = 0, one_quarter_circle = 90, half_circle = 180, three_quarter_circle = 270, full_circle = 360;

    public GameObject Player;

    public bool Draw_Arrow_Top = true;
    public bool Draw_Arrow_Bottem;

    // Compend differences between gui origin and waypoints origin /// adjust to different aspect ratios!
    public float Compass_Horizontal_Correction;
    public float Compass_Vertical_Correction;

    public float Arrow_Horizontal_Correction;
    public float Arrow_Vertical_Correction;

    public float Compass_Percentage_Width = 0.9F; //Percentage of compass Size
    public float Compass_Percentage_Height = 0.05F; //Percentage of compass Size
    public float Icon_Percentage_Size = 0.8F;
    private float Compass_Width = 200;
    private float Compass_Height = 30;

    public float Percentage_Compass_Pos_Width = 0.5F;	 // Screen Width - Percentage of (Icon + Compasswidth) from the left
    public float Percentage_Compass_Pos_Height = 0.1F;	 // Screen Heigth - Percentage of Icon from the top


    public float Icon_Width = 25;  //starting Icon sizes
    public float Icon_Height = 25;
    private float Aspect_Ratio_Horizontal = 3.5F;

    public float ICON_SIZE_MULTIPLIER = 1.4F;
    public float Icon_Horizontal_Correction = -6; //little space between north and east
    public float Icon_Vertical_Correction = 11; //down from compass

    public float Compass_Border_Indent = 25;
    public Texture COMPASS_IMG;
    public Texture ARROW_TOP;
    public Texture ARROW_BOTTEM;

    //North Indicator
    public Texture NORTH_IMG;

    //East Indictator
    public Texture EAST_IMG;

    //South Indicator
    public Texture SOUTH_IMG;

    //West Indictator
    public Texture WEST_IMG;
/////////////////////////////////////////////////////////////////////
///
    public Texture TARGET; ///Target on Compass_Image

    public float groupLeft;
    public float groupTop; 
    public float groupWidth = Screen.width;
    public float groupHeight = Screen.height;
    public float northMod = 360; //north is mod -360 and + 360 to produce a vanilla fill behaviour

    private HorizontalCompass[] _compass;













    /////LADDER INDICATOR///////

    public Texture LADDER_ICON;
    public float Ladder_Icon_Multiplier = 5;
    public float Ladder_Vertical_Correction = -38;  //When Icon are NOT squared because vertical translation creates a mismatch
    public float Ladder_Vertical_Correction_Factor = 0.001F;
    public int Max_Laddder_Position = 3;
    public float Ladder_Icon_Spacer = 96; //distance between icons

    void OnGUI()
    {
        update_compass(); // Redraw Compass on GUI method

    }

    void Update()
    {
        Compass_Width = Screen.width * Compass_Percentage_Width;
        Compass_Height = Screen.height * Compass_Percentage_Height;
        Icon_Width = Compass_Height * Icon_Percentage_Size;
        Icon_Height = Compass_Height * Icon_Percentage_Size;
        Aspect_Ratio_Horizontal = Compass_Width / 165;  // 360grad * 3.5 sind 1260; total FOV 165; "165" von Hand ermittelt was mit den wegponkten übereinstimmt
		groupHeight = Screen.height * 1.17F;
    }

    void OnEnable()
    {
        _compass = (HorizontalCompass[])FindObjectsOfType(typeof(HorizontalCompass));
        Player = Camera.main.gameObject;
    }

    void update_compass()
    {

        float angleY = Player.transform.eulerAngles.y;


        float angleY_Correction_N;
        float angleY_Correction_S;
        float angleY_Correction_O;
        float angleY_Correction_W;


        ///Calculate relativ position of the different directions based on current viewing angle


        if (angleY < half_circle)
        {
            angleY_Correction_N = (no_circle - angleY) * Aspect_Ratio_Horizontal;
            angleY_Correction_S = (half_circle - angleY) * Aspect_Ratio_Horizontal;

        }
        else
        {
            angleY_Correction_N = (no_circle - (angleY - full_circle)) * Aspect_Ratio_Horizontal;
            angleY_Correction_S = (-half_circle - (angleY - full_circle)) * Aspect_Ratio_Horizontal;

        }
		
		if (angleY < three_quarter_circle)
        {
            angleY_Correction_O = (one_quarter_circle - angleY) * Aspect_Ratio_Horizontal;

        }
        else
        {
            angleY_Correction_O = (one_quarter_circle - (angleY - full_circle)) * Aspect_Ratio_Horizontal;

        }
		
		if (angleY < one_quarter_circle)
        {
            angleY_Correction_W = (-one_quarter_circle - angleY) * Aspect_Ratio_Horizontal;

        }
        else
        {
            angleY_Correction_W = (-one_quarter_circle - (angleY - full_circle)) * Aspect_Ratio_Horizontal;


        }


		
		////North
		if(angleY_Correction_N >= -(Compass_Width*0.5f - 0.5F * Icon_Width - Compass_Border_Indent) 
		    	&& angleY_Correction_N <= (Compass_Width*0.5f - 0.5F * Icon_Width - Compass_Border_Indent)){
		
				
			GUI.DrawTexture(new Rect(
            Screen.width * Percentage_Compass_Pos_Width - Icon_Width * 0.5F + angleY_Correction_N + Icon_Horizontal_Correction, 
            Screen.height * Percentage_Compass_Pos_Height + Icon_Vertical_Correction, 
            Icon_Width, 
            Icon_Height), 
            NORTH_IMG);
		
		}
		
		/////South
		if(angleY_Correction_S >= -(Compass_Width*0.5f - 0.5F * Icon_Width - Compass_Border_Indent) 
		    	&& angleY_Correction_S <= (Compass_Width*0.5f - 0.5F * Icon_Width - Compass_Border_Indent)){
			
			GUI.DrawTexture(new Rect(
       Screen.width * Percentage_Compass_Pos_Width - Icon_Width * 0.5F + angleY_Correction_S + Icon_Horizontal_Correction, 
        Screen.height * Percentage_Compass_Pos_Height + Icon_Vertical_Correction, 
        Icon_Width, 
        Icon_Height), 
        SOUTH_IMG);//South
		
		}
		
		///// East
		if(angleY_Correction_O >= -(Compass_Width*0.5f - 0.5F * Icon_Width - Compass_Border_Indent) 
		    	&& angleY_Correction_O <= (Compass_Width*0.5f - 0.5F * Icon_Width - Compass_Border_Indent)){
			
			GUI.DrawTexture(new Rect(
        Screen.width * Percentage_Compass_Pos_Width - Icon_Width * 0.5F + angleY_Correction_O + Icon_Horizontal_Correction, 
        Screen.height * Percentage_Compass_Pos_Height + Icon_Vertical_Correction, 
        Icon_Width, 
        Icon_Height), 
        EAST_IMG);//East
		
		}
		
		////West
		if(angleY_Correction_W >= -(Compass_Width*0.5f - 0.5F * Icon_Width - Compass_Border_Indent) 
		    	&& angleY_Correction_W <= (Compass_Width*0.5f - 0.5F * Icon_Width - Compass_Border_Indent)){

       GUI.DrawTexture(new Rect(
       Screen.width * Percentage_Compass_Pos_Width - Icon_Width * 0.5F + angleY_Correction_W + Icon_Horizontal_Correction, 
       Screen.height * Percentage_Compass_Pos_Height + Icon_Vertical_Correction, 
       Icon_Width, 
       Icon_Height), WEST_IMG);//West
		
		}
		
		
			

        //Arrow Top
		if(Draw_Arrow_Top==true && ARROW_TOP!=null){ 
        GUI.DrawTexture(new Rect(
            Screen.width * Percentage_Compass_Pos_Width - Icon_Width * 0.5F + Arrow_Horizontal_Correction, 
            Screen.height * Percentage_Compass_Pos_Height - Icon_Height + Arrow_Vertical_Correction, 
            Icon_Width, 
            Icon_Height), 
            ARROW_TOP);
		}
		////Arrow Bottem
		if(Draw_Arrow_Bottem==true && ARROW_BOTTEM!=null){
        GUI.DrawTexture(new Rect(
            Screen.width * Percentage_Compass_Pos_Width - Icon_Width * 0.5F + Arrow_Horizontal_Correction, 
            Screen.height * Percentage_Compass_Pos_Height + Compass_Height + Arrow_Vertical_Correction, 
            Icon_Width, 
            Icon_Height), 
            ARROW_BOTTEM);
		}
        
		// Target Indicator
        if (_compass.Length > 0)
        {
            update_compass_object(angleY);
        }
    }

    void DrawLadder(float North_R, float South_R, float East_R, float West_R)
    {
        float north_modified = North_R % northMod;
        GUI.BeginGroup(new Rect(
            Screen.width * Percentage_Compass_Pos_Width - 0.5F * Compass_Width + Compass_Horizontal_Correction,
            groupTop,
            Compass_Width,
            groupHeight));

        for (int i = -Max_Laddder_Position; i < Max_Laddder_Position; i++)
        {
            GUI.DrawTexture(new Rect(
                north_modified + (Screen.width * Percentage_Compass_Pos_Width - Icon_Width * Ladder_Icon_Multiplier) * i,
                Screen.height * Percentage_Compass_Pos_Height + Ladder_Vertical_Correction * Screen.height * Ladder_Vertical_Correction_Factor,
                Screen.width * Percentage_Compass_Pos_Width - Icon_Width * Ladder_Icon_Multiplier,
                Icon_Height * 2),
                LADDER_ICON);
        }

        GUI.EndGroup();

    }

    void update_compass_object(float P_y)
    {
        for (int i = 0; i < _compass.Length; i++)
        {

            if (Player.transform == null || _compass[i].transform == null) { break; }
            if (Vector3.Distance(Player.transform.position, _compass[i].transform.position) < _compass[i].Distance)
            {



                //compass circle left to right //360 degrees cut off
                //Target 180
                if (_compass[i].getAtan_DEG() < half_circle)
                {
                    //Player left
                    if (P_y < half_circle)
                    {
                        float angleY_Correction = (-P_y + _compass[i].getAtan_DEG()) * Aspect_Ratio_Horizontal;



                        if (angleY_Correction >= -Compass_Width * 0.5F + 0.5f * Icon_Width + Compass_Border_Indent
                            && angleY_Correction <= Compass_Width * 0.5F - 0.5f * Icon_Width - Compass_Border_Indent)
                        {
                            GUI.DrawTexture(new Rect(
                                angleY_Correction + (Screen.width * Percentage_Compass_Pos_Width - 0.5F * Icon_Width) + Icon_Horizontal_Correction, 
                                Screen.height * Percentage_Compass_Pos_Height + Icon_Vertical_Correction, 
                                _compass[i].getIcon_Width(), 
                                _compass[i].getIcon_Height()
                                ), 
                                _compass[i].getTARGET());
                        }
                    }
                    //Player right
                    if (P_y >= half_circle)
                    {

                        float angleY_Correction = (-P_y + _compass[i].getAtan_DEG() + full_circle) * Aspect_Ratio_Horizontal;

                        if (angleY_Correction > three_quarter_circle * Aspect_Ratio_Horizontal)
                        {
                            angleY_Correction = (-P_y + _compass[i].getAtan_DEG()) * Aspect_Ratio_Horizontal;

                        }



                        if (angleY_Correction < three_quarter_circle * Aspect_Ratio_Horizontal)
                            if (angleY_Correction >= -Compass_Width * 0.5F + 0.5f * Icon_Width + Compass_Border_Indent
                                && angleY_Correction <= Compass_Width * 0.5F - 0.5f * Icon_Width - Compass_Border_Indent)
                            {
                                GUI.DrawTexture(new Rect(
                                    angleY_Correction + (Screen.width * Percentage_Compass_Pos_Width - Icon_Width * 0.5F) + Icon_Horizontal_Correction, 
                                    Screen.height * Percentage_Compass_Pos_Height + Icon_Vertical_Correction, 
                                    _compass[i].getIcon_Width(), 
                                    _compass[i].getIcon_Height()
                                    ), 
                                    _compass[i].getTARGET());
                            }




                    }
                }



                //compass circle right to left
                //Target 180
                if (_compass[i].getAtan_DEG() >= half_circle)
                {
                    //Player left
                    if (P_y < half_circle)
                    {
                        if (_compass[i].getAtan_DEG() <= three_quarter_circle)
                        {
                            float angleY_Correction = (-P_y + _compass[i].getAtan_DEG()) * Aspect_Ratio_Horizontal;


                            if (angleY_Correction >= -Compass_Width * 0.5F + 0.5f * Icon_Width + Compass_Border_Indent
                                && angleY_Correction <= Compass_Width * 0.5F - 0.5f * Icon_Width - Compass_Border_Indent)
                            {
                                GUI.DrawTexture(new Rect(
                                    angleY_Correction + (Screen.width * Percentage_Compass_Pos_Width - 0.5F * Icon_Width) + Icon_Horizontal_Correction, 
                                    Screen.height * Percentage_Compass_Pos_Height + Icon_Vertical_Correction, 
                                    _compass[i].getIcon_Width(), 
                                    _compass[i].getIcon_Height()
                                    ), 
                                    _compass[i].getTARGET());
                            }
                        }
                        if (_compass[i].getAtan_DEG() > three_quarter_circle)
                        {
                            float angleY_Correction = (-P_y + _compass[i].getAtan_DEG() - full_circle) * Aspect_Ratio_Horizontal;

                            if (angleY_Correction >= -Compass_Width * 0.5F + 0.5f * Icon_Width + Compass_Border_Indent
                                && angleY_Correction <= Compass_Width * 0.5F - 0.5f * Icon_Width - Compass_Border_Indent)
                            {
                                GUI.DrawTexture(new Rect(angleY_Correction + (Screen.width * Percentage_Compass_Pos_Width - 0.5F * Icon_Width) + Icon_Horizontal_Correction, Screen.height * Percentage_Compass_Pos_Height + Icon_Vertical_Correction, _compass[i].getIcon_Width(), _compass[i].getIcon_Height()), _compass[i].getTARGET());
                            }
                        }

                    }
                    //Player right
                    if (P_y >= half_circle)
                    {


                        float angleY_Correction = (-P_y + _compass[i].getAtan_DEG()) * Aspect_Ratio_Horizontal;

                        if (angleY_Correction >= -Compass_Width * 0.5F + 0.5f * Icon_Width + Compass_Border_Indent
                            && angleY_Correction <= Compass_Width * 0.5F - 0.5f * Icon_Width - Compass_Border_Indent)
                        {
                            GUI.DrawTexture(new Rect(
                                angleY_Correction + (Screen.width * Percentage_Compass_Pos_Width - 0.5F * Icon_Width) + Icon_Horizontal_Correction, 
                                Screen.height * Percentage_Compass_Pos_Height + Icon_Vertical_Correction, 
                                _compass[i].getIcon_Width(), 
                                _compass[i].getIcon_Height()
                                ), 
                                _compass[i].getTARGET());
                        }

                    }

                }






            }


        }
    }
}
